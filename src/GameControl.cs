/*
 * Runs a five-round ball-toss match in which the player and a computer opponent take alternating
 * turns. GameCoroutine drives each turn through the shared state field. It resets the ball and
 * box, waits for a release handler to set Startd, then waits for a collision handler, a trigger
 * handler or a resting ball to set Completed and append a score. During Prepare, PlayerCoroutine
 * or MatchPlayerCoroutine switch off automatic physics and step a second, virtual ball with
 * Physics.Simulate to preview or search a trajectory. On leaving Prepare they restore automatic
 * physics and apply the real launch force, and after the last round the totals go to the result
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameControl : PageControl
{
    public Button returnButton;
    public Button settingButton;

    public ScoreboardControl scoreboardControl;
    public CountDownControl countDownControl;
    public Text angleText;
    public DragAreaControl dragAreaControl;

    public Slider forceMultSlider;

    public GameTipsControl gameTipsControl;
    public CameraControl cameraControl;
    public BoxControl boxControl;
    /// <summary>
    /// Launch force magnitude, set from the slider as 200 * value + 400; for example, value 0 gives
    /// 400 and 0.5 gives 500.
    /// </summary>
    private float forceMult;
    public BallControl ballControl;
    public AudioSource jumpAudioSource;
    public GameObject arrowG;

    /// <summary>
    /// A second ball used only for trajectory previews; each preview reinitializes it at the real
    /// ball's position and rotation before pushing it.
    /// </summary>
    public BallControl virtualBallControl;
    public LineRenderer pathLineRenderer;
    /// <summary>
    /// Set by the drag and slider handlers whenever aim or force changes; PlayerCoroutine
    /// recomputes the guide path only while this is true, then clears it.
    /// </summary>
    private bool isRedrawPath;

    /// <summary>
    /// Prepare is aiming, Startd is ball released and in flight, Completed is turn scored; the
    /// collision and trigger handlers act only in Startd, so contacts during aiming or after a
    /// result are ignored.
    /// </summary>
    private enum State
    {
        Prepare,
        Startd,
        Completed
    }

    private bool isUseGuides;
    /// <summary>
    /// Cleared when the virtual ball touches anything under the Box root, which cuts the preview
    /// off at its first contact with the box.
    /// </summary>
    private bool isContinueSimulate;
    /// <summary>
    /// True on the player's turn and false on the opponent's; it selects which counter and
    /// scoreboard side the handlers update and how countdown and virtual-ball events react.
    /// </summary>
    private bool isPlayer;
    public GameObject playerScoreP;
    /// <summary>
    /// Bounce count for the current player turn; each collision increments it before display, and
    /// it goes back to 0 when the turn ends.
    /// </summary>
    private float playerScore;

    private bool isUseScoreX2;

    private int matchPlayerUseSkinIndex;
    public GameObject matchPlayerScoreP;
    private float matchPlayerScore;

    public GameObject confettiG;
    public AudioSource successAudioSource;
    public AudioSource failureAudioSource;

    private State state;
    /// <summary>
    /// Coroutine handles are kept so onHide can stop whichever ones are running.
    /// </summary>
    private Coroutine playerCoroutine;
    private Coroutine matchPlayerCoroutine;
    private Coroutine gameCoroutine;
    public List<Texture> skinTexturesList = new List<Texture>();

    private void Start()
    {
        returnButton.onClick.AddListener(() =>
        {
            Hide(1f).Show("Background", 1f).Show("Start", 1f);
        });
        settingButton.onClick.AddListener(() =>
        {
            Show("Setting", 1f);
        });

        // When the countdown runs out the release is forced: the player's turn calls OnPointerUp
        // with null event data, and the opponent's turn uses SimulatePointerUp.
        countDownControl.onComplete.AddListener(() =>
        {
            if (isPlayer)
            {
                dragAreaControl.OnPointerUp(null);
            }
            else
            {
                dragAreaControl.SimulatePointerUp();
            }
        });

        // The angle readout stays hidden until the player starts aiming.
        angleText.transform.parent.gameObject.SetActive(false);

        // Only a press on the player's turn starts the preview coroutine; the opponent's simulated
        // press does not.
        dragAreaControl.onPointerDown.AddListener(() =>
        {
            if (isPlayer)
            {
                playerCoroutine = StartCoroutine(PlayerCoroutine());
            }
        });
        dragAreaControl.onDrag.AddListener((distance, angle) =>
        {
            // 滑动确定角度
            float pitch = -distance * 0.2f;
            angleText.text = ((int)-pitch).ToString() + "°";
            // Yaw is the negated drag angle offset by -10 degrees, so angle 0 gives yaw -10.
            ballControl.transform.eulerAngles = new Vector3(pitch, -angle - 10f, 0f);
            isRedrawPath = true;
        });
        // Release ends aiming. On the player's turn dragging is disabled so the ball can't be
        // re-aimed, and Startd lets the Prepare loops in both aiming coroutines exit and fire.
        dragAreaControl.onPointerUp.AddListener(() =>
        {
            countDownControl.Hide();

            if (isPlayer)
            {
                dragAreaControl.enabled = false;
            }

            state = State.Startd;
        });

        forceMultSlider.onValueChanged.AddListener((value) =>
        {
            forceMult = 200f * value + 400f;
            isRedrawPath = true;
        });

        // Each contact in flight plays the bounce sound, spawns a score marker at the contact
        // point flattened to y = 0, and increments the current side's count.
        ballControl.onCollisionEnter.AddListener((other) =>
        {
            if (state == State.Startd)
            {
                jumpAudioSource.Play();

                var point = other.GetContact(0).point;
                if (isPlayer)
                {
                    var scoreControl = Instantiate(playerScoreP, new Vector3(point.x, 0f, point.z), Quaternion.identity).GetComponent<ScoreControl>();
                    scoreControl.Init(++playerScore);
                }
                else
                {
                    var scoreControl = Instantiate(matchPlayerScoreP, new Vector3(point.x, 0f, point.z), Quaternion.identity).GetComponent<ScoreControl>();
                    scoreControl.Init(++matchPlayerScore);
                }

                // Landing on BoxBottom ends the turn as a success. That contact was already
                // counted, so two bounces followed by BoxBottom records 3.
                if (other.transform.name == "BoxBottom")
                {
                    ballControl.StopJump();
                    confettiG.SetActive(true);
                    SetPhysicsSimulationSpeed(1f);
                    if (isPlayer)
                    {
                        scoreboardControl.AppendScore(true, playerScore);
                        playerScore = 0;
                    }
                    else
                    {
                        scoreboardControl.AppendScore(false, matchPlayerScore);
                        matchPlayerScore = 0;
                    }
                    successAudioSource.Play();
                    state = State.Completed;
                }
            }
        });

        // Entering FocusFrame slows time to half speed and focuses the camera; entering
        // GroundOutFrame ends the turn as a miss worth 0.
        ballControl.onTriggerEnter.AddListener((other) =>
        {
            if (state == State.Startd)
            {
                if (other.transform.name == "FocusFrame")
                {
                    SetPhysicsSimulationSpeed(.5f);
                    cameraControl.Focus();
                }
                else if (other.transform.name == "GroundOutFrame")
                {
                    SetPhysicsSimulationSpeed(1f);
                    if (isPlayer)
                    {
                        scoreboardControl.AppendScore(true, 0f);
                        playerScore = 0;
                    }
                    else
                    {
                        scoreboardControl.AppendScore(false, 0f);
                        matchPlayerScore = 0;
                    }
                    failureAudioSource.Play();
                    state = State.Completed;
                }
            }
        });
        // Leaving FocusFrame while still in flight is a miss worth 0; a ball that already hit
        // BoxBottom is Completed, so a later exit is ignored.
        ballControl.onTriggerExit.AddListener((other) =>
        {
            if (state == State.Startd)
            {
                if (other.transform.name == "FocusFrame")
                {
                    SetPhysicsSimulationSpeed(1f);
                    if (isPlayer)
                    {
                        scoreboardControl.AppendScore(true, 0f);
                        playerScore = 0;
                    }
                    else
                    {
                        scoreboardControl.AppendScore(false, 0f);
                        matchPlayerScore = 0;
                    }
                    failureAudioSource.Play();
                    state = State.Completed;
                }
            }
        });

        arrowG.SetActive(false);
        // On the player's turn, touching the box stops the preview, so the guide line ends where
        // the ball would first reach the box.
        virtualBallControl.onCollisionEnter.AddListener((other) =>
        {
            if (isPlayer)
            {
                if (other.transform.root.name == "Box")
                {
                    isContinueSimulate = false;
                }
            }
        });
        // On the opponent's turn, the current aim is accepted as soon as a preview passes through
        // MustEnterFrame, and the release is simulated.
        virtualBallControl.onTriggerEnter.AddListener((other) =>
        {
            if (!isPlayer)
            {
                if (other.transform.name == "MustEnterFrame")
                {
                    dragAreaControl.SimulatePointerUp();
                }
            }
        });

        confettiG.SetActive(false);

        // Every show starts a fresh match coroutine.
        onShow.AddListener(() =>
        {
            gameCoroutine = StartCoroutine(GameCoroutine());
        });
        // Hiding restores normal time and stops running coroutines. If a match had started, it
        // also resets the ball, confetti and state, then clears the Start page's guide and X2
        // options so they last for one match.
        onHide.AddListener(() =>
        {
            SetPhysicsSimulationSpeed(1f);
            countDownControl.Hide();
            if (playerCoroutine != null)
            {
                StopCoroutine(playerCoroutine);
            }
            if (matchPlayerCoroutine != null)
            {
                StopCoroutine(matchPlayerCoroutine);
            }
            if (gameCoroutine != null)
            {
                StopCoroutine(gameCoroutine);
                ballControl.Init();
                if (confettiG.activeSelf)
                {
                    confettiG.SetActive(false);
                }
                state = State.Prepare;
            }

            var startControl = Get<StartControl>("Start");
            startControl.SetGuides(false);
            startControl.SetScoreX2(false);
        });
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// The opponent skin index is stored before Show(1f) because the onShow listener starts
    /// GameCoroutine, which reads it before its first yield; the guide and X2 options are copied
    /// now because onHide clears them on the Start page.
    /// </summary>
    public void Show(string matchPlayerName, int matchPlayerUseSkinIndex)
    {
        var startControl = Get<StartControl>("Start");
        isUseGuides = startControl.GetGuides();
        isUseScoreX2 = startControl.GetScoreX2();

        scoreboardControl.Init(PlayerManager.player.name, matchPlayerName);
        forceMultSlider.value = 0f;
        cameraControl.Init();
        this.matchPlayerUseSkinIndex = matchPlayerUseSkinIndex;

        Show(1f);
    }

    /// <summary>
    /// Time scale and fixed step change together, so physics keeps 50 steps per real second; speed
    /// 0.5 gives timeScale 0.5 and fixedDeltaTime 0.01, which is slow motion without coarser
    /// physics.
    /// </summary>
    private void SetPhysicsSimulationSpeed(float speed)
    {
        Time.fixedDeltaTime = 0.02f * speed;
        Time.timeScale = speed;
    }

    private IEnumerator PlayerCoroutine()
    {
        // With automatic simulation off, the scene advances only through the Physics.Simulate
        // calls below until release.
        Physics.autoSimulation = false;
        angleText.transform.parent.gameObject.SetActive(true);
        gameTipsControl.Hide();

        arrowG.SetActive(true);
        pathLineRenderer.positionCount = 0;
        pathLineRenderer.enabled = true;

        // Each preview runs up to 3 frames of 100 steps, which is 300 steps or 6 seconds of flight
        // at the normal 0.02 step, spread over frames to limit per-frame cost.
        int simulateFramesCount = 3, simulateCountPerFrame = 100;
        var pathPointsList = new List<Vector3>();
        while (state == State.Prepare)
        {
            if (isUseGuides)
            {
                if (isRedrawPath)
                {
                    isRedrawPath = false;

                    // The virtual ball starts from the real ball's pose and gets the same force
                    // that the real ball receives after release, so the drawn path matches the
                    // actual shot.
                    virtualBallControl.Init(ballControl.transform.position, ballControl.transform.rotation);
                    virtualBallControl.AddForce(virtualBallControl.transform.forward * forceMult);

                    isContinueSimulate = true;
                    for (int i = 0; i < simulateFramesCount; i++)
                    {
                        for (int j = 0; j < simulateCountPerFrame; j++)
                        {
                            Physics.Simulate(Time.fixedDeltaTime);
                            pathPointsList.Add(virtualBallControl.transform.position);
                            // Points are recorded after each step, and a box contact breaks both
                            // loops so the frame yield is skipped.
                            if (!isContinueSimulate)
                            {
                                break;
                            }
                        }
                        if (!isContinueSimulate)
                        {
                            break;
                        }
                        yield return null;
                    }

                    // The line is replaced only after a whole preview; the list is then cleared
                    // for reuse.
                    pathLineRenderer.positionCount = pathPointsList.Count;
                    pathLineRenderer.SetPositions(pathPointsList.ToArray());
                    pathPointsList.Clear();
                }
            }

            yield return null;
        }

        // Automatic physics is restored before the real force is applied, so the shot plays in
        // normal time.
        Physics.autoSimulation = true;

        angleText.transform.parent.gameObject.SetActive(false);
        arrowG.SetActive(false);

        ballControl.AddForce(ballControl.transform.forward * forceMult);

        virtualBallControl.Init();
        pathLineRenderer.enabled = false;
    }

    /// <summary>
    /// Opponent aiming: a press is simulated at screen centre, then each frame drags by a fixed
    /// step, which changes pitch and yaw, and reruns a 300-step preview; the virtual ball's
    /// MustEnterFrame trigger ends the search by releasing.
    /// </summary>
    private IEnumerator MatchPlayerCoroutine()
    {
        Physics.autoSimulation = false;

        int simulateFramesCount = 3, simulateCountPerFrame = 100;

        dragAreaControl.SimulatePointerDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
        // Vector2.down * 5 rotated by -10 degrees about z is roughly (-0.87, -4.92) per drag step.
        var delta = (Vector2)(Quaternion.AngleAxis(-10f, Vector3.forward) * Vector2.down * 5f);
        while (state == State.Prepare)
        {
            dragAreaControl.SimulateDrag(delta);
            virtualBallControl.Init(ballControl.transform.position, ballControl.transform.rotation);
            virtualBallControl.AddForce(virtualBallControl.transform.forward * forceMult);

            for (int i = 0; i < simulateFramesCount; i++)
            {
                for (int j = 0; j < simulateCountPerFrame; j++)
                {
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                yield return null;
            }
        }

        Physics.autoSimulation = true;
        // The real launch direction is tilted by a random angle between -15 and 0 degrees about
        // the ball's right axis, so the opponent's shot varies from the aim it found.
        Vector3 v = (Quaternion.AngleAxis(Random.Range(-15f, 0f), ballControl.transform.right)) * ballControl.transform.forward;
        ballControl.AddForce(v * forceMult);

        virtualBallControl.Init();
    }

    private IEnumerator GameCoroutine()
    {
        // Both textures are looked up once, so both skin indexes must fall inside
        // skinTexturesList.
        var playerSkinTexture = skinTexturesList[PlayerManager.player.useSkinIndex];
        var matchPlayerSkinTexture = skinTexturesList[matchPlayerUseSkinIndex];

        for (int i = 0; i < 5; i++)
        {
            // The player's turn starts with the slider at 0.5, a force of 500.
            countDownControl.Show(15);
            dragAreaControl.enabled = true;
            forceMultSlider.value = .5f;
            forceMultSlider.gameObject.SetActive(true);

            gameTipsControl.Show(i);

            cameraControl.Return();
            boxControl.Random();
            ballControl.Init();
            ballControl.SetTexture(playerSkinTexture);
            isPlayer = true;
            if (confettiG.activeSelf)
            {
                confettiG.SetActive(false);
            }
            // Prepare is set last, after every reset, because the drag handlers and preview loop
            // depend on it.
            state = State.Prepare;

            yield return new WaitUntil(() =>
            {
                return state == State.Startd;
            });
            forceMultSlider.gameObject.SetActive(false);

            // Realtime waits give the launched ball one second before the resting check and aren't
            // stretched by slow motion.
            yield return new WaitForSecondsRealtime(1f);
            while (state == State.Startd)
            {
                // A ball that comes to rest without reaching any ending frame counts as a miss
                // worth 0.
                if (ballControl.IsSleep())
                {
                    SetPhysicsSimulationSpeed(1f);
                    scoreboardControl.AppendScore(true, 0f);
                    playerScore = 0;
                    failureAudioSource.Play();
                    state = State.Completed;
                }
                yield return null;
            }

            // A three-second pause leaves the result visible before the next turn.
            yield return new WaitForSecondsRealtime(3f);

            countDownControl.Show(15);
            // The opponent's force is random between 460 and 560 (slider 0.3 to 0.8).
            forceMultSlider.value = Random.Range(.3f, .8f);

            cameraControl.Return();
            ballControl.Init();
            ballControl.SetTexture(matchPlayerSkinTexture);
            isPlayer = false;
            if (confettiG.activeSelf)
            {
                confettiG.SetActive(false);
            }
            state = State.Prepare;

            // The opponent coroutine starts only after state is Prepare, since its search loop
            // runs only in that state.
            matchPlayerCoroutine = StartCoroutine(MatchPlayerCoroutine());
            yield return new WaitUntil(() =>
            {
                return state == State.Startd;
            });

            yield return new WaitForSecondsRealtime(1f);
            while (state == State.Startd)
            {
                if (ballControl.IsSleep())
                {
                    SetPhysicsSimulationSpeed(1f);
                    scoreboardControl.AppendScore(false, 0f);
                    matchPlayerScore = 0;
                    failureAudioSource.Play();
                    state = State.Completed;
                }
                yield return null;
            }

            yield return new WaitForSecondsRealtime(3f);
        }

        // The player's total is the scoreboard sum times the skin's scoreAddition, doubled with
        // X2; for example, sum 12 with addition 1.5 and X2 gives 36. The opponent's sum is not
        // scaled.
        var playerTotalScore = scoreboardControl.GetTotalScore(true) * 
            SkinControl.GetItem(SkinControl.useSkinIndex).scoreAddition * 
            (isUseScoreX2 ? 2f : 1f);
        var matchPlayerTotalScore = scoreboardControl.GetTotalScore(false);
        // Each chained call acts on this page, so the game page fades out, the background fades
        // in, and the Result page receives both totals.
        Hide(1f).Show("Background", 1f).Get<ResultControl>("Result").Show(playerTotalScore, matchPlayerTotalScore, isUseScoreX2);
    }
}
