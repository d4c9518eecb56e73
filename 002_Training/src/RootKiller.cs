/*
 * Enemy that eats any root touching it. It flags that root path for removal by its RootSystem and
 * tints it NotificationColor. A fungus plays the fungus-eating sound. A mole plays its own sound
 * and fires the Attack animator trigger, then the Idle trigger two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RootKiller : Enemy
{

    public Color NotificationColor;

    protected override void Start()
    {
        base.Start();

    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        RootCollider rootCol = other.GetComponent<RootCollider>();

        if (rootCol != null)
        {
            RootPath path = rootCol.getRoot();

            path.RootsRootSystem.FlagForRemoval(path);
            path.RootsRootSystem.SetRootColor(path, NotificationColor);

            if (EnemyType == EnemyTypes.Fungus)
            {
                AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.FungusEating);
            }
            else if (EnemyType == EnemyTypes.Mole)
            {
                AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.MoleEating);

                GetComponent<Animator>().SetTrigger("Attack");
                // Invoke finds setIdleAnim by its name string, so renaming that method breaks this
                // call without a compile error.
                Invoke("setIdleAnim", 2.0f);
            }
        }
    }

    private void setIdleAnim()
    {
        GetComponent<Animator>().SetTrigger("Idle");
    }
}
