// Builds in code the scene that Unity would load: the canvas with its pages and popups, and the
// world of the throws. Objects start active; the scripts hide what they hide.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds every scene object in code and keeps the ones Program.Print reads; Build wires each
    /// script's fields while the roots are still inactive and activates them only at its end.
    /// </summary>
    public class Scene
    {
        public Transform backgroundBall, camera, box, pathLine, confetti;
        /// <summary>
        /// Holds only the visible Ball; VirtualBall is left out.
        /// </summary>
        public List<BallControl> balls = new List<BallControl>();
        /// <summary>
        /// Every object made through Root, in creation order; Build activates them in this order,
        /// so Canvas with all its pages wakes first and Confetti last.
        /// </summary>
        public List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Sets the count of skin textures, skin cards and sumProgress entries used.
        /// </summary>
        public const int skinsCount = 12;
        /// <summary>
        /// Read by index for skin card i, so it needs skinsCount entries; card 3, for example, gets
        /// 20.
        /// </summary>
        static readonly int[] sumProgress = { 1, 5, 10, 20, 2, 3, 6, 9, 12, 15, 18, 7 };

        /// <summary>
        /// Creates an inactive root and records it in roots. A RectTransform is passed to the
        /// constructor so it takes the place of the plain Transform; every other component is added
        /// after SetActive(false), so no script wakes before Build has wired its fields.
        /// </summary>
        GameObject Root(string name, params Type[] components)
        {
            var g = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
            g.SetActive(false);
            roots.Add(g);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) g.AddComponent(t);
            return g;
        }

        static GameObject Ui(string name, Transform parent, bool stretch = false)
        {
            var g = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the local values, so positions set later are relative to the
            // parent.
            g.transform.SetParent(parent, false);
            if (stretch) Stretch(g);
            return g;
        }

        /// <summary>Makes the object cover its whole parent.</summary>
        static void Stretch(GameObject g)
        {
            var r = (RectTransform)g.transform;
            // Anchors at the parent's corners with a zero sizeDelta make the rect exactly the
            // parent's.
            r.anchorMin = Vector2.zero;
            r.anchorMax = new Vector2(1, 1);
            r.sizeDelta = Vector2.zero;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            var t = Ui(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Picture(string name, Transform parent, string sprite, bool stretch = false)
        {
            var image = Ui(name, parent, stretch).AddComponent<Image>();
            // With a null sprite the Image stays without one, and PrintWidgets shows no image part
            // for it.
            if (sprite != null) image.sprite = new Sprite(sprite);
            return image;
        }

        /// <summary>
        /// A button on a sprite-less Image, so Print shows it only as a button.
        /// </summary>
        static Button Press(string name, Transform parent) => Picture(name, parent, null).gameObject.AddComponent<Button>();

        /// <summary>
        /// The given sprite goes on the toggle's own Image.
        /// </summary>
        static Toggle Switch(string name, Transform parent, string offSprite) => Picture(name, parent, offSprite).gameObject.AddComponent<Toggle>();

        static Slider Bar(string name, Transform parent) => Picture(name, parent, null).gameObject.AddComponent<Slider>();

        /// <summary>
        /// Pages are stretched over the canvas, and each page script sits on the same object as the
        /// page's Image.
        /// </summary>
        static T Page<T>(string name, Transform canvas) where T : PageControl =>
            Picture(name, canvas, null, true).gameObject.AddComponent<T>();

        static GameObject Solid(string name, Transform parent, Vector3 position, Vector3 scale, bool trigger = false)
        {
            // Solid never adds to roots: with a parent it follows that parent's activation, and
            // with none, as for GroundOutFrame, it stays as new GameObject left it.
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = position;
            g.transform.localScale = scale;
            // With trigger set, the collider detects entry instead of acting as a solid surface.
            g.AddComponent<BoxCollider>().isTrigger = trigger;
            return g;
        }

        /// <summary>
        /// Seven badge images with sprites rank0 to rank6, each with its own LevelText label, then
        /// three star toggles and a RankText label; the lists fill in index order, so
        /// rankImageGsList[i] carries sprite rank i.
        /// </summary>
        RankControl Rank(Transform parent)
        {
            var rank = Ui("Rank", parent).AddComponent<RankControl>();
            for (int i = 0; i < 7; i++)
            {
                var badge = Picture("RankImage" + i, rank.transform, "rank" + i).gameObject;
                Label("LevelText", badge.transform);
                rank.rankImageGsList.Add(badge);
            }
            for (int i = 0; i < 3; i++) rank.starTogglesList.Add(Switch("Star" + i, rank.transform, "star"));
            rank.rankText = Label("RankText", rank.transform);
            return rank;
        }

        AudioSource Sound(Transform parent, string name)
        {
            // Each sound gets its own child object under the given parent.
            var g = new GameObject(name);
            g.transform.SetParent(parent, false);
            return g.AddComponent<AudioSource>();
        }

        /// <summary>
        /// A score popup template: inactive, kept out of roots so Build never activates it, with a
        /// CanvasGroup and a ScoreText label, handed to Engine.MakePrefab once its child is in
        /// place.
        /// </summary>
        GameObject ScorePopup(string name)
        {
            var g = new GameObject(name, typeof(RectTransform));
            g.SetActive(false);
            g.AddComponent<CanvasGroup>();
            var score = g.AddComponent<ScoreControl>();
            score.scoreText = Label("ScoreText", g.transform);
            Engine.MakePrefab(g);
            return g;
        }

        public static Scene Build()
        {
            var s = new Scene();
            // The canvas is the first root, so it and every page below it are activated first.
            var canvasG = s.Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(MainControl));
            Stretch(canvasG);
            var canvas = canvasG.transform;

            var audio = s.Root("Audio").transform;
            var buttonAudio = s.Sound(audio, "ButtonAudio");
            var jumpAudio = s.Sound(audio, "JumpAudio");
            var successAudio = s.Sound(audio, "SuccessAudio");
            var failureAudio = s.Sound(audio, "FailureAudio");
            var countDownAudio = s.Sound(audio, "CountDownAudio");
            // MainControl gets only the button sound; the other four go to the Game page, the
            // countdown and the settings below.
            canvasG.GetComponent<MainControl>().buttonAudioSource = buttonAudio;

            // This one AdControl is shared by the Result and RewardTips pages.
            var adControl = s.Root("AdControl", typeof(AdControl)).GetComponent<AdControl>();
            s.Root("Umeng", typeof(UmengAndroidLifeCycleCallBack));

            // Texture i is named skin i, matching the ShowImage sprite on skin card i.
            var skinTextures = Enumerable.Range(0, skinsCount).Select(i => new Texture("skin" + i)).ToList();

            // The world.
            var cameraControl = s.Root("Main Camera", typeof(CameraControl)).GetComponent<CameraControl>();
            s.camera = cameraControl.transform;
            // The camera starts 58 units behind the origin and 4 up, pitched 15 degrees down.
            s.camera.localPosition = new Vector3(0, 4, -58);
            s.camera.localRotation = Quaternion.Euler(15, 0, 0);
            var ground = s.Root("Ground", typeof(BoxCollider));
            // A slab 1 unit thick centred at y -0.5, so its top face is at y 0; 200 by 200 around
            // z -20, it covers z -120 to 80.
            ground.transform.localPosition = new Vector3(0, -0.5f, -20);
            ground.transform.localScale = new Vector3(200, 1, 200);
            var boxG = s.Root("Box", typeof(BoxControl));
            s.box = boxG.transform;
            // The box sits on the ground 25 units beyond the balls, which start at z -50.
            s.box.localPosition = new Vector3(0, 0, -25);
            // The floor is 0.1 thick and reaches y 0.1; each wall is 0.4 high, centred at 0.2 so
            // it rises from 0 to 0.4, and stands 2 units from the centre on its side.
            Solid("BoxBottom", s.box, new Vector3(0, 0.05f, 0), new Vector3(4, 0.1f, 4));
            Solid("NearWall", s.box, new Vector3(0, 0.2f, -2), new Vector3(4, 0.4f, 0.1f));
            Solid("FarWall", s.box, new Vector3(0, 0.2f, 2), new Vector3(4, 0.4f, 0.1f));
            Solid("LeftWall", s.box, new Vector3(-2, 0.2f, 0), new Vector3(0.1f, 0.4f, 4));
            Solid("RightWall", s.box, new Vector3(2, 0.2f, 0), new Vector3(0.1f, 0.4f, 4));
            // A trigger 10 wide, 6 high and 12 deep around the box, from y 0 to 6.
            Solid("FocusFrame", s.box, new Vector3(0, 3, 0), new Vector3(10, 6, 12), true);
            // A 3.8 by 3.8 trigger from y 0.4 to 0.6; its edges at 1.9 from the centre fit inside
            // the walls, whose inner faces are at 1.95.
            Solid("MustEnterFrame", s.box, new Vector3(0, 0.5f, 0), new Vector3(3.8f, 0.2f, 3.8f), true);
            cameraControl.targetT = s.box;
            cameraControl.posOffset = new Vector3(0, 7, -9);
            cameraControl.rotOffset = new Vector3(35, 0, 0);
            // A trigger outside the box and outside roots, spanning x -100 to 100, y -10 to 30 and
            // z -5 to 25.
            Solid("GroundOutFrame", null, new Vector3(0, 10, 10), new Vector3(200, 40, 30), true);

            // Both balls are made the same way: centre 0.5 above the ground's top face at z -50,
            // and a mass of 0.8.
            BallControl Ball(string name)
            {
                var g = s.Root(name, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(BallControl));
                g.transform.localPosition = new Vector3(0, 0.5f, -50);
                g.GetComponent<Rigidbody>().mass = 0.8f;
                return g.GetComponent<BallControl>();
            }
            var ball = Ball("Ball");
            var virtualBall = Ball("VirtualBall");
            // With its renderer off it is never drawn, and since it stays out of balls, Print
            // skips it too.
            virtualBall.GetComponent<MeshRenderer>().enabled = false;
            s.balls.Add(ball);
            var pathLine = s.Root("PathLine", typeof(LineRenderer)).GetComponent<LineRenderer>();
            // Off at start; Print reports the path only once something enables the LineRenderer.
            pathLine.enabled = false;
            s.pathLine = pathLine.transform;
            // Arrow and Confetti are empty roots, shown or hidden only through their GameObjects.
            var arrow = s.Root("Arrow");
            s.confetti = s.Root("Confetti").transform;
            // Both popups stay inactive templates outside roots.
            var playerScoreP = s.ScorePopup("PlayerScore");
            var matchPlayerScoreP = s.ScorePopup("MatchPlayerScore");

            // The pages, in sibling order.
            var background = Page<BackgroundControl>("Background", canvas);
            // Start and end points lie at x 100 and 980 at the same height 400, local to the
            // Background page; the ball image starts on the start point.
            background.startPointT = Ui("StartPoint", background.transform).transform;
            background.startPointT.localPosition = new Vector3(100, 400, 0);
            background.endPointT = Ui("EndPoint", background.transform).transform;
            background.endPointT.localPosition = new Vector3(980, 400, 0);
            background.ballImageT = Picture("BallImage", background.transform, "ball").transform;
            background.ballImageT.localPosition = background.startPointT.localPosition;
            s.backgroundBall = background.ballImageT;

            var login = Page<LoginControl>("Login", canvas);
            // The input field has no Image or Text of its own, so Print shows it only as input
            // with its text.
            login.playerNameInputField = Ui("PlayerNameInputField", login.transform).AddComponent<InputField>();
            login.loginButton = Press("LoginButton", login.transform);
            login.quitButton = Press("QuitButton", login.transform);
            login.settingButton = Press("SettingButton", login.transform);

            var start = Page<StartControl>("Start", canvas);
            start.rankControl = s.Rank(start.transform);
            start.returnButton = Press("ReturnButton", start.transform);
            start.settingButton = Press("SettingButton", start.transform);
            start.skinButton = Press("SkinButton", start.transform);
            start.startButton = Press("StartButton", start.transform);
            // Two helper toggles, GuidesToggle and ScoreX2Toggle, each with a ToggleControl whose
            // off sprite is the toggle's starting image, named helper plus Off, and whose on
            // sprite is named helper plus On.
            foreach (var helper in new[] { "Guides", "ScoreX2" })
            {
                var toggle = Switch(helper + "Toggle", start.transform, helper + "Off");
                var look = toggle.gameObject.AddComponent<ToggleControl>();
                look.targetImage = toggle.GetComponent<Image>();
                look.onSprite = new Sprite(helper + "On");
                look.offSprite = look.targetImage.sprite;
                if (helper == "Guides") start.guidesToggle = toggle; else start.scoreX2Toggle = toggle;
            }
            // The tips text and its close button are children of the tips image, so hiding the
            // image hides all three.
            start.tipsBackgroundImageG = Picture("TipsBackgroundImage", start.transform, "tips").gameObject;
            Label("TipsText", start.tipsBackgroundImageG.transform, "看视频可获得辅助线和分数x2");
            start.tipsCloseButton = Press("TipsCloseButton", start.tipsBackgroundImageG.transform);

            var skin = Page<SkinControl>("Skin", canvas);
            skin.returnButton = Press("ReturnButton", skin.transform);
            skin.settingButton = Press("SettingButton", skin.transform);
            skin.scrollRect = Ui("ScrollView", skin.transform).AddComponent<ScrollRect>();
            // Cards go under Content, which sits under the ScrollRect's object.
            var content = Ui("Content", skin.scrollRect.transform).transform;
            for (int i = 0; i < skinsCount; i++)
            {
                var card = Ui("Skin" + i, content);
                card.AddComponent<Image>();
                var item = card.AddComponent<SkinItemControl>();
                // The bonus grows by 0.125 per card: card 0 gets 1, card 4 gets 1.5, card 11 gets
                // 2.375.
                item.scoreAddition = 1f + i * 0.125f;
                var mask = Ui("ShowMaskImage", card.transform);
                Picture("ShowImage", mask.transform, "skin" + i);
                item.scoreAdditionText = Label("ScoreAdditionText", card.transform);
                // The visible bar parts hang under BackgroundImage, 400 by 40, while the
                // ProgressBarControl sits on the bare ProgressBar object.
                var bar = Ui("ProgressBar", card.transform);
                var barBackground = Picture("BackgroundImage", bar.transform, "barBackground");
                ((RectTransform)barBackground.transform).sizeDelta = new Vector2(400, 40);
                Picture("BarImage", barBackground.transform, "bar");
                Label("ProgressText", barBackground.transform);
                item.unlockProgressBarControl = bar.AddComponent<ProgressBarControl>();
                item.unlockProgressBarControl.sumProgress = sumProgress[i];
                item.useButton = Press("UseButton", card.transform);
                // The lock picture is stretched over the whole card.
                item.lockImageG = Picture("LockImage", card.transform, "lock", true).gameObject;
            }

            var match = Page<MatchControl>("Match", canvas);
            match.playerNameText = Label("PlayerNameText", match.transform);
            match.playerImage = Picture("PlayerImage", match.transform, null);
            match.questionImage = Picture("QuestionImage", match.transform, "question");
            match.matchPlayerNameText = Label("MatchPlayerNameText", match.transform);
            match.matchPlayerImage = Picture("MatchPlayerImage", match.transform, null);
            match.countDownText = Label("CountDownText", match.transform);
            match.returnButton = Press("ReturnButton", match.transform);
            match.settingButton = Press("SettingButton", match.transform);

            var game = Page<GameControl>("Game", canvas);
            var board = Ui("Scoreboard", game.transform).AddComponent<ScoreboardControl>();
            board.playerNameText = Label("PlayerNameText", board.transform);
            board.matchPlayerNameText = Label("MatchPlayerNameText", board.transform);
            // Five score labels per side, held in the lists at indexes 0 to 4.
            for (int i = 0; i < 5; i++) board.playerScoresList.Add(Label("PlayerScore" + i, board.transform));
            for (int i = 0; i < 5; i++) board.matchPlayerScoresList.Add(Label("MatchPlayerScore" + i, board.transform));
            game.scoreboardControl = board;
            var countDown = Ui("CountDown", game.transform).AddComponent<CountDownControl>();
            countDown.countDownText = Label("CountDownText", countDown.transform);
            countDown.countDownAudioSource = countDownAudio;
            game.countDownControl = countDown;
            // AngleText is a child of the AnglePanel picture, so it shows and hides with it.
            game.angleText = Label("AngleText", Picture("AnglePanel", game.transform, "anglePanel").transform);
            // DragArea covers the whole Game page with a sprite-less Image; its start point,
            // handle and line pictures are its children.
            var dragArea = Picture("DragArea", game.transform, null, true).gameObject;
            var drag = dragArea.AddComponent<DragAreaControl>();
            // The DragAreaControl is given the root Canvas component.
            drag.canvas = canvasG.GetComponent<Canvas>();
            drag.startPointImageT = Picture("StartPointImage", dragArea.transform, "startPoint").transform;
            drag.handleImageT = Picture("HandleImage", dragArea.transform, "handle").transform;
            drag.lineImageRectT = (RectTransform)Picture("LineImage", dragArea.transform, "line").transform;
            game.dragAreaControl = drag;
            game.forceMultSlider = Bar("ForceSlider", game.transform);
            game.returnButton = Press("ReturnButton", game.transform);
            game.settingButton = Press("SettingButton", game.transform);
            var tips = Picture("GameTips", game.transform, "gameTips").gameObject.AddComponent<GameTipsControl>();
            tips.tipsText = Label("TipsText", tips.transform);
            game.gameTipsControl = tips;
            // The Game page is wired to the world objects made above: camera, box, visible ball
            // and hidden ball.
            game.cameraControl = cameraControl;
            game.boxControl = boxG.GetComponent<BoxControl>();
            game.ballControl = ball;
            game.virtualBallControl = virtualBall;
            game.jumpAudioSource = jumpAudio;
            game.successAudioSource = successAudio;
            game.failureAudioSource = failureAudio;
            game.arrowG = arrow;
            game.pathLineRenderer = pathLine;
            // The score popups are the inactive templates from ScorePopup.
            game.playerScoreP = playerScoreP;
            game.matchPlayerScoreP = matchPlayerScoreP;
            game.confettiG = s.confetti.gameObject;
            // The same texture list as the skin cards, so index i names the same skin in both.
            game.skinTexturesList = skinTextures;

            var result = Page<ResultControl>("Result", canvas);
            result.winTitleTextG = Label("WinTitleText", result.transform, "胜利").gameObject;
            result.loseTitleTextG = Label("LoseTitleText", result.transform, "失败").gameObject;
            result.playerTotalScoreText = Label("PlayerTotalScoreText", result.transform);
            result.matchPlayerTotalScoreText = Label("MatchPlayerTotalScoreText", result.transform);
            result.winRateText = Label("WinRateText", result.transform);
            result.rankControl = s.Rank(result.transform);
            result.returnButton = Press("ReturnButton", result.transform);
            result.settingButton = Press("SettingButton", result.transform);
            result.adControl = adControl;

            var setting = Page<SettingControl>("Setting", canvas);
            setting.volumeSlider = Bar("VolumeSlider", setting.transform);
            // The volume slider is given all five sources, including the button sound that
            // MainControl uses.
            setting.audioSourcesList.AddRange(new[] { buttonAudio, jumpAudio, successAudio, failureAudio, countDownAudio });

            var rewardTips = Page<RewardTipsControl>("RewardTips", canvas);
            rewardTips.getButton = Press("GetButton", rewardTips.transform);
            rewardTips.getText = Label("GetText", rewardTips.getButton.transform);
            rewardTips.adControl = adControl;

            var nameTips = Page<PlayerNameTipsControl>("PlayerNameTips", canvas);
            // This page gets a label and no button.
            Label("TipsText", nameTips.transform, "请输入玩家名");

            // As a scene loads: every Awake and OnEnable before any Start.
            foreach (var root in s.roots) root.SetActive(true);
            // Every root is active by now, while the score popup templates are still inactive.
            return s;
        }
    }
}
