/*
 * Runs a staged tutorial on top of AbstractTutorial. PhaseNumber picks which block of Update runs,
 * and each block moves it on once its condition holds: first play, then enough water, then tree
 * tier 2. lastPrompt and lastMessage from the base class decide what the overridden button
 * handlers do next. A pointer slides from cursorOrigin toward cursorEndPoint by delta per frame
 * and fades as it goes, to show a drag or a play press. Medal bounce animations go to the left or
 * right goals panel depending on the hand-preference toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Training;

public class WaterTutorial : AbstractTutorial
{
	public Transform FairyNotification;
	/// <summary>
	/// -1 until StartWaterTutorial. Phase 0 is drawing the first root, 1 is gathering water, 2 is
	/// growing toward silver and 3 is the final prompt. Phase 4 matches no block.
	/// </summary>
	public int PhaseNumber = -1;
	public float WaitSeconds = 5;

	public Transform StartPos;
	public Transform TargPos;

	public GameObject TrainingPlayButtonFinger;

	public PlatformToggle handPref;
	public GameObject GoalsLeft;
	public GameObject GoalsRight;
	public GameObject ButtonGauge;
	public GameObject DeleteButtonImage;
	private GameObject trainingLeftArrow;
	private GameObject trainingRightArrow;
	private GameObject trainingPointer;
	private GameObject maxWaterSizeImage;

	private Vector3 zoomOut = new Vector3(1.06f, 7.98f, -10f);
	/// <summary>
	/// The ends of the pointer loop. moveTrainingCursor moves toward cursorEndPoint and jumps back
	/// to cursorOrigin.
	/// </summary>
	private Vector3 cursorOrigin;
	private Vector3 cursorEndPoint;

	private Transform leftBronzeMedal;
	private Transform leftSilverMedal;
	private Transform leftGoldMedal;
	private Transform rightBronzeMedal;
	private Transform rightSilverMedal;
	private Transform rightGoldMedal;

	/// <summary>
	/// Recorded in FindMedalStartPos so that HandleHandChange can put the other side's medal back.
	/// </summary>
	private Vector3 leftBronzeMedalStartPos;
	private Vector3 leftSilverMedalStartPos;
	private Vector3 leftGoldMedalStartPos;
	private Vector3 rightBronzeMedalStartPos;
	private Vector3 rightSilverMedalStartPos;
	private Vector3 rightGoldMedalStartPos;

	/// <summary>
	/// Set on a press in phase 0, so the release logic runs only for a press this script has seen.
	/// </summary>
	private bool mouseDown;

	/// <summary>
	/// Distance moved per moveTrainingCursor call. It is 0.017 for the world-space pointer and 0.7
	/// for the play-button finger, whose ends are offsets of 150 and 50 from playButton's position.
	/// </summary>
	private float delta;

	private void Start()
	{
		// With mobileDevice set to true here, child 1 becomes the pointer and the mobile offsets
		// below are the ones used.
		mobileDevice = true;
		Init();

		// Indices into this array are what showPrompt, lastPrompt and lastMessage use. For
		// example, prompt 3 is the only one that lets handlePlay through.
		prompts = new string[] { "Click and drag the root \nto try to get water!",
			"The more water your roots are touching, the further you can drag the roots.",
			"TIP: Click the RED X button to undo your path OR you can drag from where you left off.",
			"Nice path! Click play to grow the root or click the RED X to undo your path.",
			"On this level, you need to be touching at least 2 water sources to get BRONZE! Each water source you are touching counts as 1.",
			"NOTE: Waters will survive for a set number of turns, depending on size.\n\t\t\tLarge waters (3 turns)\n\t\t\t   Medium waters (2 turns)\n\t\t  Small waters (1 turn)",
			"PLAN AHEAD: whenever you press play your tree drinks all of the water it is touching, decreasing their size by 1.",
			"You now have enough water to grow your tree and get BRONZE! Click the play button again to grow!",
			"A fairy friend will give you an extra water every time you grow! Look below to see what it will take to get SILVER.",
			"Congratulations! You got the silver medal and can now go to the next level by tapping the fairy or go for the GOLD!"
		};

		// One flag for each of the ten prompts.
		promptEnabled = new bool[] { true, true, true, true, true, true, true, true, true, true };

		if (mobileDevice)
		{
			trainingPointer = transform.GetChild(1).gameObject;
		}
		else
		{
			trainingPointer = transform.GetChild(0).gameObject;
		}

		StartPos = TreeSystem.transform;

		delta = 0.017f;
		SetActivePointer(trainingPointer, true);
		if (mobileDevice)
		{
			// The pointer starts 0.3 left of and below the tree and ends 2 units lower. With the
			// tree at (0,5), it moves from (-0.3,4.7,-1) to (-0.3,2.7,-1).
			cursorOrigin = new Vector3(StartPos.position.x - 0.3f, StartPos.position.y - 0.3f, -1f);
			cursorEndPoint = new Vector3(StartPos.position.x - 0.3f, StartPos.position.y - 2.3f, -1f);
		}
		else
		{
			cursorOrigin = new Vector3(StartPos.position.x + 0.3f, StartPos.position.y - 1.3f, -1f);
			cursorEndPoint = new Vector3(StartPos.position.x + 0.3f, StartPos.position.y - 3.5f, -1f);
		}

		trainingPointer.transform.position = cursorOrigin;

		trainingLeftArrow = GoalsLeft.transform.Find("TutorialLeftGoalArrow").gameObject;
		trainingRightArrow = GoalsRight.transform.Find("TutorialRightGoalArrow").gameObject;
		trainingRightArrow.SetActive(false);
		trainingLeftArrow.SetActive(false);


		// The max-water-sizes picture inside the message box; SetWaterTutorialImages shows and
		// hides it.
		maxWaterSizeImage = TutorialMessageBox.transform.Find("MaxWaterSizes").gameObject;
		var width = (float)Screen.width;
		var height = (float)Screen.height;
		var aspect = width / height;

		FindMedalStartPos();

		var camCont = GameObject.Find("Main Camera").GetComponent<CameraController>();
		// Zooming in starts phase 0. Until then PhaseNumber is -1 and Update does nothing.
		camCont.ZoomInFinished += StartWaterTutorial;
		camCont.PanFinished += PanHandler;

		SetUpListeners();

	}

	void Update()
	{
		if (PhaseNumber == 0)
		{

			// On release after a press, the first "Trace Path" object that has children counts as
			// a drawn path.
			if ((Input.GetMouseButtonUp(0) && mouseDown))
			{
				mouseDown = false;

				int numRootChildren = 0;
				bool pathDrawn = false;
				var paths = GameObject.FindGameObjectsWithTag("Trace Path");
				foreach(var path in paths){
					if (path.transform.childCount > 0){
						pathDrawn = true;
						numRootChildren = path.transform.childCount;
						break;
					}
				}

				if (pathDrawn)
				{
					// More than 0.2 of drag distance left means the path can still grow, so the
					// undo tip (prompt 2) is shown once, and only while lastMessage is below 2.
					if (resourceMan.previewDistRemaining > 0.2f)
					{
						if (lastMessage < 2 && lastPrompt != 2)
						{
							showPrompt(2);
						}
					}
					else
					{
						// With the budget used up, prompt 3 appears and the finger takes over. It
						// loops from 150 to 50 units above the play button, at the faster delta.
						if (lastPrompt != 3)
						{
							showPrompt(3);
						}
						SetActivePointer(TrainingPlayButtonFinger, true);
						SetActivePointer(trainingPointer, false);
						TrainingPlayButtonFinger.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 150, 0);
						cursorOrigin = TrainingPlayButtonFinger.transform.position;
						cursorEndPoint = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 50, 0);
						delta = .7f;

					}
				}
				else
				{
					// With no path drawn, the pointer is put back at the tree and the drag demo
					// starts again.
					StartPos = TreeSystem.transform;
					if (mobileDevice)
					{
						cursorOrigin = new Vector3(StartPos.position.x - 0.3f, StartPos.position.y - 0.3f, -1f);
						cursorEndPoint = new Vector3(StartPos.position.x - 0.3f, StartPos.position.y - 2.3f, -1f);
					}
					else
					{
						cursorOrigin = new Vector3(StartPos.position.x + 0.3f, StartPos.position.y - 1.3f, -1f);
						cursorEndPoint = new Vector3(StartPos.position.x + 0.3f, StartPos.position.y - 3.5f, -1f);
					}
					trainingPointer.transform.position = cursorOrigin;
					SetActivePointer(trainingPointer, true);
					SetActivePointer(TrainingPlayButtonFinger, false);
					delta = .017f;
				}
			}
			else if ((Input.GetMouseButtonDown(0)))
			{
				mouseDown = true;
			}
			else if (resourceMan.previewDistRemaining < 4f)
			{
				SetActivePointer(trainingPointer, false);
				if (TrainingPlayButtonFinger.activeSelf)
				{
					// Moves the finger's ends again when the point 150 above the play button no
					// longer matches cursorOrigin's direction.
					if (new Vector3(playButton.transform.position.x, playButton.transform.position.y + 150, 0).normalized != cursorOrigin.normalized)
					{
						TrainingPlayButtonFinger.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 150, 0);
						cursorOrigin = TrainingPlayButtonFinger.transform.position;
						cursorEndPoint = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 50, 0);
					}
					moveTrainingCursor(TrainingPlayButtonFinger.transform);
				}
			}

			else if (!mouseDown)
			{
				SetActivePointer(trainingPointer, true);
				moveTrainingCursor(trainingPointer.transform);
			}

			// Turn 1 means the first play has run. Both pointers are hidden and the phase 1 block
			// below runs in this same frame, because the phase checks are separate ifs and not
			// else-ifs.
			if (TreeSystem.GetComponent<TurnController>().TurnNumber == 1)
			{
				SetActivePointer(trainingPointer, false);
				SetActivePointer(TrainingPlayButtonFinger, false);
				PhaseNumber++;
			}
			// Stops the gauge bounce that handleShrinkButton started for prompt 1.
			if (lastPrompt > 1)
			{
				ButtonGauge.GetComponent<Animator>().SetBool("Bouncing", false);
			}
		}
		if (PhaseNumber == 1)
		{
			if (Input.GetMouseButtonDown(0))
			{
				SetActivePointer(TrainingPlayButtonFinger, false);
			}

			else if (resourceMan.previewDistRemaining > 0.8f)
			{
				if (resourceMan.CanGrow)
				{
					maxWaterSizeImage.SetActive(false);
					showPrompt(7);
					PhaseNumber++;
					SetActivePointer(TrainingPlayButtonFinger, true);
				}
				else
				{
					SetActivePointer(TrainingPlayButtonFinger, false);
					if (lastPrompt < 4)
					{
						showPrompt(4);
						SetMedalAnimator(0, true);
					}
				}
			}
		}

		// Waits while the camera pans. Tier 1 shows the silver prompt once, tier 2 moves on to
		// phase 3, and otherwise the finger keeps moving toward play.
		if (PhaseNumber == 2 && !panning)
		{
			if (TreeSystem.GetComponent<GrowHeight>().currTierIndex == 1)
			{
				SetActivePointer(TrainingPlayButtonFinger, false);
				if (lastPrompt < 8)
				{
					showPrompt(8);
					SetMedalAnimator(1, true);
				}
			}
			else if (TreeSystem.GetComponent<GrowHeight>().currTierIndex == 2)
			{
				SetMedalAnimator(1, false);
				PhaseNumber++;
			}
			else if (TrainingPlayButtonFinger.activeSelf)
			{
				if (new Vector3(playButton.transform.position.x, playButton.transform.position.y + 150, 0).normalized != cursorOrigin.normalized)
				{
					TrainingPlayButtonFinger.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 150, 0);
					cursorOrigin = TrainingPlayButtonFinger.transform.position;
					cursorEndPoint = new Vector3(playButton.transform.position.x, playButton.transform.position.y + 50, 0);
				}
				moveTrainingCursor(TrainingPlayButtonFinger.transform);
			}


		}
		// Runs once: the final prompt and the gold bounce, then phase 4, which no block handles.
		if (PhaseNumber == 3 && !panning)
		{
			showPrompt(9);
			SetMedalAnimator(2, true);
			PhaseNumber++;
		}
	}

	/// <summary>
	/// Called by the camera's ZoomInFinished event. The next and previous arrows are hidden, so
	/// prompts move on through handleShrinkButton.
	/// </summary>
	public void StartWaterTutorial()
	{
		showPrompt(0);
		PhaseNumber = 0;
		TutorialMessageBox.SetActive(true);
		nextTutorialMsgArrow.SetActive(false);
		prevTutorialMsgArrow.SetActive(false);
	}

	/// <summary>
	/// One step per call. Within 0.2 of the end, the cursor jumps back to the origin at full alpha.
	/// Otherwise it moves by delta and fades. The world pointer goes from 2.0 down to 0.2 of
	/// distance, about 106 calls at 0.017.
	/// </summary>
	void moveTrainingCursor(Transform cursorTransform)
	{

		if (Vector3.Distance(cursorTransform.position, cursorEndPoint) < 0.2f)
		{
			cursorTransform.position = cursorOrigin;
			if (cursorTransform.gameObject.GetComponent<SpriteRenderer>() == null)
			{
				Color c = cursorTransform.gameObject.GetComponent<Image>().color;
				cursorTransform.gameObject.GetComponent<Image>().color = new Color(c.r, c.g, c.b, 1);
			}
			else
			{
				Color c = cursorTransform.gameObject.GetComponent<SpriteRenderer>().color;
				cursorTransform.gameObject.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 1);
			}
		}
		else
		{
			cursorTransform.position = Vector3.MoveTowards(cursorTransform.position, cursorEndPoint, delta);
			if (cursorTransform.gameObject.GetComponent<SpriteRenderer>() == null)
			{
				Color c = cursorTransform.gameObject.GetComponent<Image>().color;
				// UI cursor alpha is the share of the path still left. On a 100-unit finger path
				// with 50 units left, alpha is 0.5.
				cursorTransform.gameObject.GetComponent<Image>().color = new Color(c.r, c.g, c.b, Vector3.Distance(cursorTransform.position, cursorEndPoint) / Vector3.Distance(cursorOrigin, cursorEndPoint));
			}
			else
			{
				Color c = cursorTransform.gameObject.GetComponent<SpriteRenderer>().color;
				// Sprite cursor alpha is the distance left minus 0.5. On the 2-unit path it starts
				// at 1.5 and reaches 0 when 0.5 is left.
				cursorTransform.gameObject.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, Vector3.Distance(cursorTransform.position, cursorEndPoint) - .5f);
			}
		}
	}

	protected override void handlePlay()
	{
		// Play goes to the base handler only while prompt 3 is the last prompt shown. At any other
		// prompt this override does nothing.
		if (lastPrompt == 3)
		{
			base.handlePlay();
			SetActivePointer(trainingPointer, false);
			SetActivePointer(TrainingPlayButtonFinger, false);
		}
	}

	protected override void handleMedal()
	{
		base.handleMedal();
		// At prompt 7 the box is minimised by calling base.handleShrinkButton directly, which
		// skips this class's prompt stepping.
		if (lastPrompt == 7)
		{
			base.handleShrinkButton();
			SetActivePointer(trainingPointer, false);
			SetActivePointer(TrainingPlayButtonFinger, false);
			TutorialMessageBox.GetComponent<TextboxPopup>().MinimizeTextbox();
		}
	}

	/// <summary>
	/// Moves through the prompts: 0 to 1 (the gauge starts bouncing), 4 to 5, 5 to 6. Prompts 1, 8
	/// and 9 stop their animation and minimise through the base class.
	/// </summary>
	protected override void handleShrinkButton()
	{
		if (lastPrompt == 0)
		{
			showPrompt(1);
			ButtonGauge.GetComponent<Animator>().SetBool("Bouncing", true);

		}
		else if (lastPrompt == 1)
		{
			ButtonGauge.GetComponent<Animator>().SetBool("Bouncing", false);
			base.handleShrinkButton();
		}
		else if (lastPrompt == 4)
		{
			showPrompt(5);
			SetMedalAnimator(0, false);
		}
		else if (lastPrompt == 5)
		{
			showPrompt(6);
		}

		else if (lastPrompt == 8)
		{
			SetMedalAnimator(1, false);
			base.handleShrinkButton();
		}
		else if (lastPrompt == 9)
		{
			SetMedalAnimator(2, false);
			base.handleShrinkButton();
		}
		else
		{
			base.handleShrinkButton();
		}

		// Runs after every branch, so the sizes picture follows whatever message is now shown.
		SetWaterTutorialImages();
	}

	protected override void handleHelperButt()
	{
		base.handleHelperButt();
		// The base handler can change the shown message or the box state, so the picture is
		// checked again.
		SetWaterTutorialImages();
	}

	protected override void handleUpChangeText()
	{
		base.handleUpChangeText();
		SetWaterTutorialImages();
	}

	protected override void handleDownChangeText()
	{
		base.handleDownChangeText();
		SetWaterTutorialImages();
	}

	public void HandleHandChange()
	{
		// A hand change at prompt 3 hides the play finger.
		if (lastPrompt == 3)
		{
			SetActivePointer(TrainingPlayButtonFinger, false);
		}
		if (lastPrompt == 4)
		{

			// When HandPref is on, the left panel is used. The right medal goes back to its start
			// position, and the left one bounces for 2 seconds through stopBounce.
			if (handPref.HandPref.isOn)
			{
				rightBronzeMedal.transform.position = rightBronzeMedalStartPos;
				leftBronzeMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(leftBronzeMedal.GetComponent<Animator>()));
			}
			else
			{
				leftBronzeMedal.transform.position = leftBronzeMedalStartPos;
				rightBronzeMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(rightBronzeMedal.GetComponent<Animator>()));
			}
		}
		else if (lastPrompt == 8)
		{

			if (handPref.HandPref.isOn)
			{
				rightSilverMedal.transform.position = rightSilverMedalStartPos;
				leftSilverMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(leftSilverMedal.GetComponent<Animator>()));
			}
			else
			{
				leftSilverMedal.transform.position = leftSilverMedalStartPos;
				rightSilverMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(rightSilverMedal.GetComponent<Animator>()));
			}
		}
		else if (lastPrompt == 9)
		{
			if (handPref.HandPref.isOn)
			{
				rightGoldMedal.transform.position = rightGoldMedalStartPos;
				leftGoldMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(leftGoldMedal.GetComponent<Animator>()));
			}
			else
			{
				leftGoldMedal.transform.position = leftGoldMedalStartPos;
				rightGoldMedal.GetComponent<Animator>().SetBool("Bounce", true);
				StartCoroutine(stopBounce(rightGoldMedal.GetComponent<Animator>()));
			}
		}
	}

	public override void ToggleTutorialActiveState()
	{
		base.ToggleTutorialActiveState();
		// When the tutorial is turned off, only the medals on the side picked by the current hand
		// preference stop bouncing.
		if (!tutorialActive)
		{
			if (handPref.HandPref.isOn)
			{
				leftBronzeMedal.GetComponent<Animator>().SetBool("Bounce", false);
				leftSilverMedal.GetComponent<Animator>().SetBool("Bounce", false);
				leftGoldMedal.GetComponent<Animator>().SetBool("Bounce", false);
			}
			else
			{
				rightBronzeMedal.GetComponent<Animator>().SetBool("Bounce", false);
				rightSilverMedal.GetComponent<Animator>().SetBool("Bounce", false);
				rightGoldMedal.GetComponent<Animator>().SetBool("Bounce", false);
			}
		}
	}

	private void SetActivePointer(GameObject pointer, bool state)
	{
		// Pointers can be shown only while the tutorial is active. Otherwise they are hidden,
		// whatever state is passed in.
		if (tutorialActive)
		{
			pointer.SetActive(state);
		}
		else
		{
			pointer.SetActive(false);
		}

	}


	private IEnumerator stopBounce(Animator toStop)
	{
		// A 2-second bounce after a hand change.
		yield return new WaitForSeconds(2);
		toStop.SetBool("Bounce", false);
	}

	private void SetHandedArrow(bool state)
	{
		// When HandPref is on, the left panel's arrow is used, otherwise the right one.
		if (handPref.HandPref.isOn)
		{
			trainingLeftArrow.SetActive(state);
		}
		else
		{
			trainingRightArrow.SetActive(state);
		}
	}

	/// <summary>
	/// Sets the bool to bounce true or false for the medal tutorial animations
	/// </summary>
	/// <param name="medal">an int value, 0 - refers to the bronze animation, 1 - refers to the silver animation, 2 - refers to the gold animation</param>
	/// <param name="state">If True, set the medal so the animation will play, if False, set medal so the animation will stop</param>
	private void SetMedalAnimator(int medal, bool state)
	{
		// Does nothing while the tutorial is inactive, and medal values other than 0, 1 and 2 have
		// no effect.
		if (tutorialActive)
		{
			switch (medal)
			{
				case 0:
					if (handPref.HandPref.isOn)
					{
						leftBronzeMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					else
					{
						rightBronzeMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					break;
				case 1:
					if (handPref.HandPref.isOn)
					{
						leftSilverMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					else
					{
						rightSilverMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					break;
				case 2:
					if (handPref.HandPref.isOn)
					{
						leftGoldMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					else
					{
						rightGoldMedal.GetComponent<Animator>().SetBool("Bounce", state);
					}
					break;

			}
		}

	}
	/// <summary>
	/// Finds the left and right medals and stores their starting positions
	/// </summary>
	private void FindMedalStartPos()
	{
		// Each medal is looked up by name under the first child of its goals panel. World
		// positions are recorded for later resets.
		leftBronzeMedal = GoalsLeft.transform.GetChild(0).Find("BronzeCoin");
		leftBronzeMedalStartPos = leftBronzeMedal.transform.position;

		rightBronzeMedal = GoalsRight.transform.GetChild(0).Find("BronzeCoin");
		rightBronzeMedalStartPos = rightBronzeMedal.transform.position;

		leftSilverMedal = GoalsLeft.transform.GetChild(0).Find("SilverCoin");
		leftSilverMedalStartPos = leftSilverMedal.transform.position;

		rightSilverMedal = GoalsRight.transform.GetChild(0).Find("SilverCoin");
		rightSilverMedalStartPos = rightSilverMedal.transform.position;

		leftGoldMedal = GoalsLeft.transform.GetChild(0).Find("GoldCoin");
		leftGoldMedalStartPos = leftGoldMedal.transform.position;

		rightGoldMedal = GoalsRight.transform.GetChild(0).Find("GoldCoin");
		rightGoldMedalStartPos = rightGoldMedal.transform.position;
	}

	private void SetWaterTutorialImages()
	{
		// The picture is hidden first. It shows again only when message 5 is up, the box is not
		// minimised and the tutorial is active.
		maxWaterSizeImage.SetActive(false);

		if (lastMessage == 5 && !TutorialMessageBox.GetComponent<TextboxPopup>().IsMinimized && tutorialActive)
		{
			maxWaterSizeImage.SetActive(true);
		}
	}
}
