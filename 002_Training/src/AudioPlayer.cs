/*
 * Keeps one persistent sound player alive across scene loads and routes each sound request to a
 * matching AudioSource. Awake splits the AudioSource components on the same object into four
 * groups, in enum order: in-game effects, music, ambience, then menu effects. Each Play or Stop
 * call indexes its group by the enum value. The music methods share currMusic and musicIsPlaying
 * so that only one music track plays at a time.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public enum InGameSFX
    {
        RootsGrowing,
        WaterDepleting,
        RootHittingWater,
        RootHittingPowerup,
        ButtonPress,
        MakeBranch,
        GrowTree,
        DeletePath,
        SmashRock,
        MoleEating,
        FungusEating,
        DrawPath
    };

    public enum Ambience
    {
        ForestAmbience
    };

    public enum BackgroundMusic
    {
        MainMenu,
        World1
    };

    public enum MenuSFX
    {
        OpenWorldSegment,
        CloseWorldSegment,
        PushPlayLevel,
        PushNavigationButton,
        ToggleOpenInGameMenu,
        ToggleClosedInGameMenu,
        PushButtonInGameMenu,
        WarningChooseYes,
        WarningChooseNo
    };

    public static AudioPlayer instance = null;

    AudioSource[] inGameSFXSources;
    AudioSource[] backgroundMusicSources;
    AudioSource[] ambienceSources;
    AudioSource[] menuSFXSources;

    BackgroundMusic currMusic;
    bool musicIsPlaying;

    /// <summary>
    /// The first instance becomes the singleton and survives scene changes. A later copy destroys
    /// its own object and returns before touching any audio sources.
    /// </summary>
    private void Awake()
	{
        if (instance == null)
		{
            instance = this;
		}
        else if (instance != this)
		{
            Destroy(gameObject);
            return;
		}

        DontDestroyOnLoad(gameObject);

        // The order of AudioSource components in the inspector must follow the enum order. With 12
        // in-game, 2 music and 1 ambience entries, the menu group starts at index 15. Array.Copy
        // throws if there are fewer than 24 sources.
        AudioSource[] sources = GetComponents<AudioSource>();

        int inGameSFXCount = System.Enum.GetNames(typeof(InGameSFX)).Length;
        int backgroundMusicCount = System.Enum.GetNames(typeof(BackgroundMusic)).Length;
        int ambienceCount = System.Enum.GetNames(typeof(Ambience)).Length;
        int menuSFXCount = System.Enum.GetNames(typeof(MenuSFX)).Length;

        inGameSFXSources = new AudioSource[inGameSFXCount];
        backgroundMusicSources = new AudioSource[backgroundMusicCount];
        ambienceSources = new AudioSource[ambienceCount];
        menuSFXSources = new AudioSource[menuSFXCount];

        System.Array.Copy(sources, 0, inGameSFXSources, 0, inGameSFXCount);
        System.Array.Copy(sources, inGameSFXCount, backgroundMusicSources, 0, backgroundMusicCount);
        System.Array.Copy(sources, inGameSFXCount + backgroundMusicCount, ambienceSources, 0, ambienceCount);
        System.Array.Copy(sources, inGameSFXCount + backgroundMusicCount + ambienceCount, menuSFXSources, 0, menuSFXCount);

    }

    // STUFF FOR PLAYING INGAME SOUNDS

    public void PlaySFX(InGameSFX sfx)
	{
        inGameSFXSources[(int)sfx].Play();
	}

    public void StopSFX(InGameSFX sfx)
	{
        inGameSFXSources[(int)sfx].Stop();
	}

    // STUFF FOR PLAYING BACKGROUND MUSIC

    public void SetBackgroundMusic(BackgroundMusic music)
	{
        // Asking for the track that is already playing returns early, so that track does not
        // restart from the beginning.
        if (musicIsPlaying && currMusic == music)
		{
            return;
		}
        StopBackgroundMusic();
        backgroundMusicSources[(int)music].Play();
        musicIsPlaying = true;
        currMusic = music;
	}

    public void StopBackgroundMusic()
    {
        // Only the track recorded in currMusic is stopped, and only when the flags say one is
        // playing.
        if (musicIsPlaying)
		{
            backgroundMusicSources[(int)currMusic].Stop();
            musicIsPlaying = false;
		}
	}

    // STUFF FOR PLAYING AMBIENCE

    public void PlayAmbience(Ambience amb)
	{
        ambienceSources[(int)amb].Play();
	}

    public void StopAllAmbience()
	{
        // This loop stops every ambience source that is playing, whatever started it.
        for (int i = 0; i < ambienceSources.Length; i++)
		{
            if (ambienceSources[i].isPlaying)
			{
                ambienceSources[i].Stop();
			}
		}
	}

    // STUFF FOR MENU SOUNDS

    public void PlaySFX(MenuSFX sfx)
	{
        menuSFXSources[(int)sfx].Play();
	}

    public void StopSFX(MenuSFX sfx)
	{
        menuSFXSources[(int)sfx].Stop();
	}
}
