/*
 * Creates in code every asset and scene object the scripts expect. Register first fills the shared
 * prefab table and the character list, then records BuildMenu and BuildGame as the builders for
 * scenes 0 and 1. Both builders read that shared state, so Register must run before either scene
 * loads. MakePrefabs builds templates in dependency order, and the builders wire scene objects to
 * those templates and to one another's methods through button and toggle listeners.
 */
using System;
using System.Collections.Generic;
using MELDENEX.ChickenSlaughter;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's two scenes in code, as the engine's loader would build the scenes that the
    /// editor saved: only the objects that the scripts look up or that their inspector fields name,
    /// wired as the editor would have wired them. Art and sound are blank placeholders.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// One list shared by Game and CharacterSlider in the game scene, so both see the same
        /// characters and thresholds.
        /// </summary>
        static CharacterItemList s_characters;
        /// <summary>
        /// Prefabs by name; ParticlePrefab and MakePrefabs fill it, and Prefab and the builders
        /// read it.
        /// </summary>
        static Dictionary<string, GameObject> s_prefabs;

        /// <summary>
        /// Makes the assets (prefabs, clips, the character list) and registers scene 0, the menu,
        /// and scene 1, the game.
        /// </summary>
        public static void Register()
        {
            // The table must exist before MakePrefabs, whose ParticlePrefab stores into it.
            s_prefabs = new Dictionary<string, GameObject>();
            MakePrefabs();
            SceneManager.Register(0, BuildMenu);
            SceneManager.Register(1, BuildGame);
        }

        public static GameObject Prefab(string name) { return s_prefabs[name]; }

        /// <summary>
        /// 44100 samples of one channel at 44100 Hz: a one-second mono clip carrying only a name.
        /// </summary>
        static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

        static Material Material(string name) { return new Material { name = name }; }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the local transform as made; a null parent
        /// leaves the object at the root.
        /// </summary>
        static GameObject Make(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The RectTransform goes on first, through Make, so the size can be set; the other
        /// components follow in the order given.
        /// </summary>
        static GameObject MakeUI(string name, Transform parent, float width, float height, params Type[] components)
        {
            GameObject go = Make(name, parent, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        static Text MakeText(string name, Transform parent, string text)
        {
            Text t = MakeUI(name, parent, 300, 60, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        static Button MakeButton(string name, Transform parent, UnityAction onClick)
        {
            Button button = MakeUI(name, parent, 300, 80, typeof(Image), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// Same as Make with a required parent, used to hang sub-objects off prefabs.
        /// </summary>
        static GameObject Child(GameObject prefab, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(prefab.transform, false);
            return child;
        }

        /// <summary>
        /// The duration set here is what FX.LaunchFX reads from main to decide when to hand a
        /// launched instance back to its pool, so HitFX lives half a second and the spin effects
        /// one.
        /// </summary>
        static GameObject ParticlePrefab(string name, float duration)
        {
            GameObject prefab = GameObject.CreatePrefab(name, typeof(ParticleSystem));
            // MainModule is a struct, but its setters write through to the particle system, so
            // changing this copy still changes the prefab.
            ParticleSystem.MainModule main = prefab.GetComponent<ParticleSystem>().main;
            main.duration = duration;
            return s_prefabs[name] = prefab;
        }

        /// <summary>
        /// Returns the collider so callers can chain .tag, which sets the tag of the object that
        /// owns it.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// Order matters: the spin effects exist before the players that reference them, HitFX
        /// before the chicken and chick, and both of those before the egg that names them as
        /// destinies.
        /// </summary>
        static void MakePrefabs()
        {
            Material locked = Material("Locked");
            s_characters = ScriptableObject.CreateInstance<CharacterItemList>();
            s_characters.m_characters = new List<CharacterItem>();
            // Parallel arrays paired by index: Knight 0, Viking 10, Samurai 30 become each
            // CharacterItem's m_scoreToUnlock.
            string[] names = { "Knight", "Viking", "Samurai" };
            int[] scores = { 0, 10, 30 };
            ParticlePrefab("SpinLoadedFX", 1f);
            ParticlePrefab("SpinLoadingFX", 1f);
            for (int i = 0; i < names.Length; i++)
            {
                // Selection-screen model for character i; its in-game counterpart is the player
                // prefab built below, and CharacterItem joins the two.
                GameObject model = GameObject.CreatePrefab(names[i] + "Model", typeof(MeshRenderer), typeof(Animator), typeof(MenuCharacter), typeof(LockedEffect));
                model.transform.localScale = new Vector3(1f, 2f, 1f);
                model.GetComponent<MenuCharacter>().m_rotationRate = 30f;
                model.GetComponent<MenuCharacter>().m_selectRotationRate = 360f;
                LockedEffect effect = model.GetComponent<LockedEffect>();
                effect.m_lockedMaterial = locked;
                effect.m_animator = model.GetComponent<Animator>();
                effect.m_elementsToHide = new List<SkinnedMeshRenderer>();
                // Each model gets Body and Head skins with their own material, named like
                // "KnightBody", and all go into LockedEffect's list.
                foreach (string part in new[] { "Body", "Head" })
                {
                    SkinnedMeshRenderer skin = Child(model, part, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
                    skin.sharedMaterial = Material(names[i] + part);
                    effect.m_elementsToHide.Add(skin);
                }

                // In-game player; the "Player" tag is set on the prefab itself.
                GameObject player = GameObject.CreatePrefab(names[i], typeof(CharacterController), typeof(Animator), typeof(AudioSource), typeof(AudioMute), typeof(PlayerController));
                player.tag = "Player";
                player.GetComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
                PlayerController controller = player.GetComponent<PlayerController>();
                controller.m_swordTrail = Child(player, "SwordTrail", typeof(TrailRenderer)).GetComponent<TrailRenderer>();
                // Both FX fields point at the shared prefabs' ParticleSystems built before the
                // loop.
                controller.m_spinningAttackLoadedFXPrefab = s_prefabs["SpinLoadedFX"].GetComponent<ParticleSystem>();
                controller.m_spinningAttackLoadingFXPrefab = s_prefabs["SpinLoadingFX"].GetComponent<ParticleSystem>();
                controller.m_fxDecalY = .1f;

                s_characters.m_characters.Add(new CharacterItem { m_characterName = names[i], m_scoreToUnlock = scores[i], m_characterSelectionModel = model, m_characterInGamePrefab = player });
            }

            // Only the shield box is solid; the two attack zones are triggers, and the spin zone
            // covers 4 by 4 against the light zone's 1.5 by 1.5.
            Box(s_prefabs["LightAttackZone"] = GameObject.CreatePrefab("LightAttackZone"), new Vector3(1.5f, 1f, 1.5f), true).tag = "Weapon";
            Box(s_prefabs["SpinAttackZone"] = GameObject.CreatePrefab("SpinAttackZone"), new Vector3(4f, 1f, 4f), true).tag = "SuperWeapon";
            Box(s_prefabs["ShieldZone"] = GameObject.CreatePrefab("ShieldZone"), new Vector3(1.2f, 2f, 1.6f), false).tag = "Shield";
            ParticlePrefab("HitFX", .5f);

            // The Killable settings below give the chicken 2 life and m_incrementScore, which the
            // falling chick, with 1 life, leaves off.
            GameObject chicken = s_prefabs["Chicken"] = GameObject.CreatePrefab("Chicken", typeof(ChickenBehaviour), typeof(Killable), typeof(Enemy), typeof(AudioSource), typeof(AudioMute), typeof(MeshRenderer));
            chicken.transform.position = new Vector3(0f, .5f, 0f);
            chicken.GetComponent<Rigidbody>().useGravity = false;
            Box(chicken, Vector3.one, false);
            Killable killable = chicken.GetComponent<Killable>();
            killable.m_life = 2;
            killable.m_incrementScore = true;
            killable.m_hitFX = s_prefabs["HitFX"];
            // StunFX is a child effect on the chicken itself, whereas HitFX is a shared prefab.
            killable.m_stunFx = Child(chicken, "StunFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            killable.m_blinkTime = .5f;
            killable.m_enemySounds = new List<AudioClip> { Clip("Cluck") };
            killable.soundMinDelay = 1f;
            killable.soundMaxDelay = 3f;

            // The chick has no Enemy component and no stun effect, unlike the chicken.
            GameObject chick = s_prefabs["FallingChick"] = GameObject.CreatePrefab("FallingChick", typeof(FallingChick), typeof(Killable), typeof(AudioSource), typeof(AudioMute), typeof(MeshRenderer));
            chick.transform.position = new Vector3(0f, .5f, 0f);
            chick.GetComponent<FallingChick>().m_minGravity = 1f;
            chick.GetComponent<FallingChick>().m_maxGravity = 3f;
            Box(chick, new Vector3(.5f, .5f, .5f), false);
            Killable chickKillable = chick.GetComponent<Killable>();
            chickKillable.m_life = 1;
            chickKillable.m_hitFX = s_prefabs["HitFX"];
            chickKillable.m_enemySounds = new List<AudioClip> { Clip("Peep") };
            chickKillable.soundMinDelay = 1f;
            chickKillable.soundMaxDelay = 3f;

            // The egg's destinies reference the two creature prefabs directly, so those must be
            // made first.
            GameObject egg = s_prefabs["Egg"] = GameObject.CreatePrefab("Egg", typeof(Morph), typeof(Rigidbody));
            Box(egg, new Vector3(.4f, .5f, .4f), false);
            Morph morph = egg.GetComponent<Morph>();
            morph.m_minDelay = .5f;
            morph.m_maxDelay = 1f;
            morph.m_randomizeRotation = true;
            morph.m_destinies = new[] { new Morph.Destiny { m_into = chicken, m_weight = 3 }, new Morph.Destiny { m_into = chick, m_weight = 1 } };

            // Templates that CharacterSlider receives in BuildGame for its buttons, names, lock
            // images and unlock scores.
            s_prefabs["Nugget"] = GameObject.CreatePrefab("Nugget", typeof(MeshRenderer));
            s_prefabs["CharacterButton"] = GameObject.CreatePrefab("CharacterButton", typeof(RectTransform), typeof(Image), typeof(Button));
            s_prefabs["CharacterName"] = GameObject.CreatePrefab("CharacterName", typeof(RectTransform), typeof(Text));
            s_prefabs["LockImage"] = GameObject.CreatePrefab("LockImage", typeof(RectTransform), typeof(Image));
            GameObject score = s_prefabs["ScoreToUnlock"] = GameObject.CreatePrefab("ScoreToUnlock", typeof(RectTransform), typeof(Text), typeof(TextSet));
            score.GetComponent<TextSet>().m_text = score.GetComponent<Text>();
        }

        /// <summary>
        /// Creates a root "Music" object that plays its clip on loop from the moment the scene is
        /// built; m_music makes its AudioMute read the "Music" preference rather than "Sound".
        /// </summary>
        static AudioSource Music(AudioClip clip)
        {
            AudioSource music = Make("Music", null, typeof(AudioSource), typeof(AudioMute)).GetComponent<AudioSource>();
            music.GetComponent<AudioMute>().m_music = true;
            music.clip = clip;
            music.loop = true;
            music.Play();
            return music;
        }

        /// <summary>
        /// The menu canvas holds three slides whose order in m_slideArray is the index GoToSlide
        /// takes: 0 main, 1 options, 2 controls. The scene also gets a camera, falling nuggets and
        /// looping music.
        /// </summary>
        public static void BuildMenu()
        {
            GameObject canvas = MakeUI("Canvas", null, 1920, 1080, typeof(MainMenu));
            MainMenu menu = canvas.GetComponent<MainMenu>();
            MenuAudio audio = Make("MenuAudio", null, typeof(AudioSource), typeof(AudioMute), typeof(MenuAudio)).GetComponent<MenuAudio>();
            audio.m_audioSource = audio.GetComponent<AudioSource>();
            audio.m_validateClip = Clip("Validate");
            audio.m_launchGameClip = Clip("LaunchGame");

            GameObject main = MakeUI("Main", canvas.transform, 1920, 1080);
            MakeButton("Play", main.transform, () => { audio.LaunchGameSound(); menu.GoToPlay(); });
            // The button and the slide below are both named "Options"; the click command finds
            // only objects with a Button, so "click Options" reaches this one.
            MakeButton("Options", main.transform, () => { audio.ValidateSound(); menu.GoToSlide(1); });
            MakeButton("LegalsButton", main.transform, menu.SwitchLegalsVisibility);
            // BestFowls is made before the HighScore text so HighScore's m_txtFowls can point at
            // it.
            Text bestFowls = MakeText("BestFowls", main.transform, "");
            MakeText("HighScore", main.transform, "").gameObject.AddComponent<HighScore>().m_txtFowls = bestFowls;
            menu.m_legalsGo = MakeUI("Legals", main.transform, 1200, 800);

            GameObject options = MakeUI("Options", canvas.transform, 1920, 1080, typeof(Parameters));
            Parameters parameters = options.GetComponent<Parameters>();
            // The listeners ignore the bool they receive and call the Parameters method; the
            // toggles are named "Sound" and "Music", the names the toggle command uses, and "show
            // Music" also lists the root music object.
            parameters.m_sound = MakeUI("Sound", options.transform, 300, 80, typeof(Toggle)).GetComponent<Toggle>();
            parameters.m_sound.onValueChanged.AddListener(on => parameters.SoundControl());
            parameters.m_music = MakeUI("Music", options.transform, 300, 80, typeof(Toggle)).GetComponent<Toggle>();
            parameters.m_music.onValueChanged.AddListener(on => parameters.MusicControl());
            parameters.m_menuHighScore = MakeText("MenuHighScore", options.transform, "");
            MakeButton("Reset", options.transform, parameters.ResetHighScore);
            menu.m_inputParamBtn = MakeButton("ControlsButton", options.transform, () => menu.GoToSlide(2)).gameObject;
            MakeButton("BackFromOptions", options.transform, () => menu.GoToSlide(0));

            GameObject controls = MakeUI("Controls", canvas.transform, 1920, 1080, typeof(ControlSettings));
            ControlSettings settings = controls.GetComponent<ControlSettings>();
            Text[] keys = new Text[6];
            string[] keyNames = { "LeftKey", "RightKey", "UpKey", "DownKey", "AttackKey", "BlockKey" };
            // key is declared inside the loop, so each listener captures its own Text; capturing i
            // would leave every listener with its value after the loop, 6.
            for (int i = 0; i < keys.Length; i++)
            {
                Text key = keys[i] = MakeText(keyNames[i], controls.transform, "");
                Button button = key.gameObject.AddComponent<Button>();
                button.onClick.AddListener(() => settings.UpdateKey(key));
            }
            settings.m_leftText = keys[0];
            settings.m_rightText = keys[1];
            settings.m_upText = keys[2];
            settings.m_downText = keys[3];
            settings.m_attackText = keys[4];
            settings.m_blockText = keys[5];
            settings.m_popup = MakeUI("Popup", controls.transform, 800, 400);
            settings.m_popup.SetActive(false);
            MakeButton("BackFromControls", controls.transform, () => menu.GoToSlide(1));

            menu.m_slideArray = new[] { main.transform, options.transform, controls.transform };
            menu.m_transitionTime = .5f;
            menu.m_slideCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

            Camera camera = Make("MainCamera", null, typeof(Camera)).GetComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // The spawn area set below spans x -4 to 4 and y -10 to 2, from centre -4 and height
            // 12.
            NuggetsEngine nuggets = Make("Nuggets", null, typeof(NuggetsEngine)).GetComponent<NuggetsEngine>();
            nuggets.m_camera = camera;
            nuggets.m_prefab = s_prefabs["Nugget"];
            nuggets.m_maxCount = 5;
            nuggets.m_interval = .5f;
            // Reaches below the camera's view (its bottom is at y -5.8 here), where nuggets are
            // hidden and reused.
            nuggets.m_spawnArea = new Bounds(new Vector3(0f, -4f, 0f), new Vector3(8f, 12f, 2f));

            Music(Clip("MenuMusic"));
        }

        /// <summary>
        /// Wires Game to the shared prefabs and characters, builds the UI panels under a UIManager
        /// canvas, walls off the arena and starts music. The character selection panel is left
        /// active while the game-over panel is hidden, so the scene opens on character choice and
        /// PlayRound starts the first round.
        /// </summary>
        public static void BuildGame()
        {
            Game game = Make("Game", null, typeof(Game)).GetComponent<Game>();
            game.m_characterDatas = s_characters;
            game.m_playerLightAttackZonePrefab = s_prefabs["LightAttackZone"];
            game.m_playerSpinningAttackZonePrefab = s_prefabs["SpinAttackZone"];
            game.m_playerShieldZonePrefab = s_prefabs["ShieldZone"];
            // The player spawns 4 units south of the centre, inside the south barrier at z -10.
            game.m_playerSpawn = new Vector3(0f, 0f, -4f);
            game.m_playerSpeed = 5f;
            game.m_eggPrefab = s_prefabs["Egg"];
            // Zero height makes a flat area at y .5 from -8 to 8 on x and z, two units inside the
            // barriers at ±10.
            game.m_eggSpawnArea = new Bounds(new Vector3(0f, .5f, 0f), new Vector3(16f, 0f, 16f));
            game.m_startPopDelay = 2f;
            game.m_finalPopDelay = .5f;
            game.m_gameDuration = 60f;
            game.m_maxFowl = 8;
            game.m_popCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            game.m_adUnitAndroid = "placeholder-android-banner";
            game.m_adUnitIOS = "placeholder-ios-banner";
            game.m_playerQuickAttackSounds = new List<AudioClip> { Clip("Swing1"), Clip("Swing2") };
            game.m_playerSpiningSound = Clip("Spin");
            game.m_enemyHitAudioSource = Make("EnemyHit", null, typeof(AudioSource), typeof(AudioMute)).GetComponent<AudioSource>();
            game.m_enemyHitSound = new List<AudioClip> { Clip("Hit") };
            game.m_shieldHitSound = new List<AudioClip> { Clip("ShieldHit") };

            GameObject canvas = MakeUI("Canvas", null, 1920, 1080, typeof(UIManager));
            UIManager ui = canvas.GetComponent<UIManager>();
            // The slider and its Image share one object; m_shieldBarImage is that same Image.
            ui.m_shieldBar = MakeUI("ShieldBar", canvas.transform, 400, 40, typeof(Slider), typeof(Image));
            ui.m_shieldBarImage = ui.m_shieldBar.GetComponent<Image>();
            ui.m_shieldAbleColor = Color.white;
            ui.m_shieldDisabledColor = Color.red;

            ui.m_characterSelection = MakeUI("CharacterSelection", canvas.transform, 1600, 500);
            GameObject viewport = MakeUI("Viewport", ui.m_characterSelection.transform, 1600, 500);
            ui.m_characterSlider = MakeUI("Slider", viewport.transform, 1600, 500, typeof(AudioSource), typeof(AudioMute), typeof(CharacterSlider)).GetComponent<CharacterSlider>();
            ui.m_characterSlider.m_characterData = s_characters;
            ui.m_characterSlider.m_characterSelectionBtnPrefab = s_prefabs["CharacterButton"];
            ui.m_characterSlider.m_characterNamePrefab = s_prefabs["CharacterName"];
            ui.m_characterSlider.m_lockImagePrefab = s_prefabs["LockImage"];
            ui.m_characterSlider.m_scoreToUnlockPrefab = s_prefabs["ScoreToUnlock"];
            ui.m_characterSlider.m_audioSource = ui.m_characterSlider.GetComponent<AudioSource>();
            ui.m_characterSlider.m_audioSource.clip = Clip("Select");
            MakeButton("PlayRound", ui.m_characterSelection.transform, () => { ui.m_characterSelection.SetActive(false); game.RestartGame(); });

            ui.m_gameOver = MakeUI("GameOver", canvas.transform, 1200, 800);
            Text fowls = MakeText("GameOverFowls", ui.m_gameOver.transform, "");
            // UIManager.GameOver calls SetTexts on this HighScore, which is linked to
            // GameOverFowls through m_txtFowls.
            ui.m_gameOverHighScore = MakeText("GameOverHighScore", ui.m_gameOver.transform, "").gameObject.AddComponent<HighScore>();
            ui.m_gameOverHighScore.m_txtFowls = fowls;
            MakeButton("Retry", ui.m_gameOver.transform, () => { ui.m_gameOver.SetActive(false); game.RestartGame(); });
            // ShowCharacterSelection hides this panel itself, while Retry hides it in its own
            // listener.
            MakeButton("Characters", ui.m_gameOver.transform, ui.ShowCharacterSelection);
            MakeButton("Menu", ui.m_gameOver.transform, game.BackToMenu);
            ui.m_gameOver.SetActive(false);

            MakeText("Timer", canvas.transform, "").gameObject.AddComponent<Timer>();
            MakeText("Kills", canvas.transform, "").gameObject.AddComponent<KilledFowl>();

            // Barriers round the egg spawn area; the dead zone lies beyond the south one.
            Vector3[] barriers = { new Vector3(10f, 1f, 0f), new Vector3(-10f, 1f, 0f), new Vector3(0f, 1f, 10f), new Vector3(0f, 1f, -10f) };
            // Each wall is 1 thick and 21 long, so the east wall at x 10 spans z -10.5 to 10.5 and
            // overlaps the ends of the north and south walls, leaving no gap at the corners.
            foreach (Vector3 position in barriers)
            {
                GameObject barrier = Make("Barrier", null);
                barrier.tag = "Barriers";
                barrier.transform.position = position;
                Box(barrier, position.x != 0f ? new Vector3(1f, 2f, 21f) : new Vector3(21f, 2f, 1f), false);
            }
            // The 30 by 2 trigger centred at z -12 covers z -13 to -11, just past the south wall's
            // outer face at -10.5.
            GameObject deadZone = Make("DeadZone", null);
            deadZone.tag = "DeadZone";
            deadZone.transform.position = new Vector3(0f, 1f, -12f);
            Box(deadZone, new Vector3(30f, 2f, 2f), true);

            Music(Clip("GameMusic"));
        }
    }
}
