using System.Collections.Generic;
using System.Linq;
using Example;
using GoogleMobileAds.Api;
using MELDENEX;
using MELDENEX.ChickenSlaughter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameTests : SceneTest
    {
        // Inside the light attack zone of a player at (0, 0, -4) facing +z, clear of its body.
        static readonly Vector3 s_front = new Vector3(0f, .5f, -2.9f);

        /// <summary>
        /// The stun is set before any frame runs, and the chase test shows a stunned chicken
        /// holding its position, so the chicken stays at the given point for the strikes that
        /// follow.
        /// </summary>
        static Killable StunnedChicken(Vector3 position)
        {
            Killable chicken = Spawn("Chicken", position).GetComponent<Killable>();
            chicken.m_isStuned = true;
            return chicken;
        }

        /// <summary>
        /// Callers assert straight after this, so the light attack must be taken up and land within
        /// this one frame.
        /// </summary>
        static void Strike()
        {
            Tap(KeyCode.LeftControl);
            Engine.Frame();
        }

        /// <summary>
        /// Two strikes a second apart kill a chicken of two lives held in front of the player.
        /// </summary>
        static void KillChickenInFront()
        {
            Killable chicken = StunnedChicken(s_front);
            Strike();
            // Fifty frames matches the gap after which the rate-limit test sees a second attack
            // accepted; after only ten frames that test sees the strike ignored, so a much shorter
            // wait here would leave the chicken alive.
            Engine.Frames(50);
            Strike();
            Assert.False(chicken.gameObject.activeSelf);
        }

        /// <summary>
        /// Has a chicken touch the player where it stands.
        /// </summary>
        static void TouchPlayer()
        {
            // The chicken is put at the player's own position, half a unit up, the height the
            // other chicken spawns use; the tests calling this expect the round to end, with the
            // GameOver panel shown and the player gone.
            Spawn("Chicken", Object.FindObjectOfType<PlayerController>().transform.position + Vector3.up * .5f);
            Engine.Frame();
        }

        static T[] InStrip<T>(string name) where T : Component
        {
            // Inactive objects are included so the hidden lock images and texts are still found;
            // the name filter keeps the clones of one prefab in hierarchy order.
            return UIManager.instance.m_characterSlider.GetComponentsInChildren<T>(true).Where(c => c.name == name).ToArray();
        }

        [Fact]
        public void StripLocksCharactersAboveTheTotalAndUnlocksThemOnceAfterARound()
        {
            // A total of 29 is one below the 30 the asserts below expect the samurai to need, so
            // the single kill in this round brings it to exactly 30.
            PlayerPrefs.SetInt("TotalScore", 29);
            Load(1);
            // The array is ordered samurai, knight, viking, so models[1] is the knight and
            // models[2] the viking; the button order below is not the same.
            MenuCharacter[] models = InStrip<MenuCharacter>("SamuraiModel(Clone)").Concat(new[] { InStrip<MenuCharacter>("KnightModel(Clone)")[0], InStrip<MenuCharacter>("VikingModel(Clone)")[0] }).ToArray();
            Animator samurai = models[0].GetComponent<Animator>(), knight = models[1].GetComponent<Animator>();
            SkinnedMeshRenderer body = models[0].GetComponentsInChildren<SkinnedMeshRenderer>()[0];
            Assert.Equal("Locked", samurai.lastTrigger);
            Assert.Equal("Locked", body.material.name);
            Assert.Equal("30", InStrip<Text>("ScoreToUnlock(Clone)").Single(t => t.gameObject.activeSelf).text);
            Assert.Single(InStrip<Image>("LockImage(Clone)"), i => i.gameObject.activeSelf);
            Assert.Equal(2, InStrip<Text>("CharacterName(Clone)").Count(t => t.gameObject.activeSelf));

            Button[] buttons = InStrip<Button>("CharacterButton(Clone)");
            // Button 2 is expected to belong to the locked samurai, so clicking it neither saves a
            // choice nor selects it; button 1 then saves character index 1 and selects the viking.
            Click(buttons[2]);
            Assert.False(PlayerPrefs.HasKey("Character"));
            Assert.False(models[0].isSelected);
            Click(buttons[1]);
            Assert.Equal(1, PlayerPrefs.GetInt("Character"));
            Assert.True(models[2].isSelected);
            Assert.False(models[1].isSelected);
            Engine.Frames(10);
            // Ten frames of turning are expected to leave the selected model at a yaw of 72
            // degrees, to one decimal place.
            Assert.Equal(72f, models[2].transform.eulerAngles.y, 1);

            Click("PlayRound");
            Engine.Frame();
            KillChickenInFront();
            TouchPlayer();
            // One kill then a touch ends the round, taking the saved total from 29 to 30 and
            // crossing the samurai's threshold.
            Assert.Equal(30, PlayerPrefs.GetInt("TotalScore"));
            Assert.Equal("Unlocked", samurai.lastTrigger);
            Assert.Equal("SamuraiBody", body.material.name);
            Assert.Equal(3, InStrip<Text>("CharacterName(Clone)").Count(t => t.gameObject.activeSelf));
            // The knight was unlocked from the start, so it gets no trigger at all.
            Assert.Null(knight.lastTrigger);

            // The trigger is cleared before a second round with no kill, so a null trigger
            // afterwards shows the unlock fires only on the round that crosses the threshold.
            samurai.lastTrigger = null;
            Click("Retry");
            Engine.Frame();
            TouchPlayer();
            Assert.True(Get<Transform>("GameOver"));
            Assert.Null(samurai.lastTrigger);
        }

        [Fact]
        public void PlayRoundSpawnsTheSavedCharacterWithAFullShieldAndAHiddenBanner()
        {
            // The saved choice of 1 is expected to select the viking on load; clicking button 0
            // then button 1 returns the choice to the viking before play.
            PlayerPrefs.SetInt("TotalScore", 10);
            PlayerPrefs.SetInt("Character", 1);
            Load(1);
            MenuCharacter knight = InStrip<MenuCharacter>("KnightModel(Clone)")[0], viking = InStrip<MenuCharacter>("VikingModel(Clone)")[0];
            Assert.True(viking.isSelected);
            Assert.False(knight.isSelected);
            Click(InStrip<Button>("CharacterButton(Clone)")[0]);
            Assert.Equal(0, PlayerPrefs.GetInt("Character"));
            Click(InStrip<Button>("CharacterButton(Clone)")[1]);

            Click("PlayRound");
            Engine.Frame();
            PlayerController player = Object.FindObjectOfType<PlayerController>();
            Assert.Equal("Viking(Clone)", player.name);
            // The player is expected at (0, 0, -4), the spawn point that s_front is measured from.
            Assert.Equal(new Vector3(0f, 0f, -4f), player.transform.position);
            Assert.False(GameObject.Find("CharacterSelection"));
            Slider shield = Get<Slider>("ShieldBar");
            Assert.Equal(4f, shield.maxValue);
            Assert.Equal(4f, shield.value);
            Assert.Equal("0", Text("Kills"));
            // One frame after play the timer shows one frame of 0.02 seconds.
            Assert.Equal("0.02", Text("Timer"));
            // The banner is loaded for play but only shown at game over, as the game-over test
            // checks.
            Assert.True(BannerView.Last.IsLoaded);
            Assert.False(BannerView.Last.IsShown);
        }

        [Fact]
        public void EggsComeAfterTheStartDelayThenFasterAndNeverPastTheMaximum()
        {
            Load(1);
            Game game = Object.FindObjectOfType<Game>();
            // A short duration and a cap of three fowl keep the expected spawn count small enough
            // to count exactly.
            game.m_gameDuration = 4f;
            game.m_maxFowl = 3;
            Click("PlayRound");
            float start = Time.time;
            // With the player 100 units away no chicken reaches it, so the round does not end
            // during the loop.
            Object.FindObjectOfType<PlayerController>().transform.position = new Vector3(0f, 0f, -100f);

            List<float> spawns = new List<float>();
            HashSet<GameObject> eggs = new HashSet<GameObject>();
            // Each frame records the time of every newly seen Egg(Clone), forgets eggs once
            // inactive, and checks that eggs plus living Killables never pass m_maxFowl.
            for (int frame = 0; frame < 500; frame++)
            {
                Engine.Frame();
                foreach (Transform egg in Object.FindObjectsOfType<Transform>().Where(t => t.name == "Egg(Clone)"))
                    if (eggs.Add(egg.gameObject)) spawns.Add(Time.time - start);
                eggs.RemoveWhere(e => !e.activeInHierarchy);
                int living = Object.FindObjectsOfType<Killable>().Length + eggs.Count;
                Assert.True(living <= game.m_maxFowl);
            }
            // The asserts expect exactly three eggs: the first between 2 and 2.05 seconds after
            // play, each later gap shorter than the one before, and the last gap still longer than
            // m_finalPopDelay.
            Assert.Equal(3, spawns.Count);
            Assert.InRange(spawns[0], 2f, 2.05f);
            Assert.True(spawns[1] - spawns[0] < 2f && spawns[2] - spawns[1] < spawns[1] - spawns[0]);
            Assert.True(spawns[2] - spawns[1] > game.m_finalPopDelay);
        }

        [Fact]
        public void EggsHatchAfterTheirDelayIntoWeightedDestinies()
        {
            Load(1);
            // The eggs form an 8 by 5 grid, since i % 8 - 4 runs x from -4 to 3 and the integer
            // division i / 8 - 2 runs z from -2 to 2; for example i = 17 gives x -3 and z 0.
            for (int i = 0; i < 40; i++) Spawn("Egg", new Vector3(i % 8 - 4f, .5f, i / 8 - 2f));
            // At 20 frames every egg is still a Morph; by 55 frames none is, so hatching happens
            // in between.
            Engine.Frames(20);
            Assert.Equal(40, Object.FindObjectsOfType<Morph>().Length);
            Engine.Frames(35);
            Assert.Empty(Object.FindObjectsOfType<Morph>());
            int chickens = Object.FindObjectsOfType<ChickenBehaviour>().Length;
            Assert.Equal(40, chickens + Object.FindObjectsOfType<FallingChick>().Length);
            // Every egg becomes a chicken or a falling chick, and 24 to 36 chickens out of 40 (60
            // to 90 percent) leaves room for the random draw.
            Assert.InRange(chickens, 24, 36);
        }

        [Fact]
        public void ChickensWanderAndHopChaseNearPlayersStopStunnedAndTurnFromBarriers()
        {
            PlayerController player = StartRound();
            GameObject chicken = Spawn("Chicken", new Vector3(5f, .5f, 5f));
            Engine.Frame();
            Assert.True(chicken.GetComponent<RandomMovement>().enabled && chicken.GetComponent<Bounce>().enabled);
            Assert.False(chicken.GetComponent<ChasePlayer>().enabled);
            float top = 0f;
            for (int i = 0; i < 20; i++) { Engine.Frame(); top = Mathf.Max(top, chicken.transform.position.y); }
            // A top above 0.6 means the chicken hopped above its spawn height of 0.5; y is then
            // set to 0.5 in both vectors so only the ground movement is compared.
            Assert.True(top > .6f);
            Assert.NotEqual(new Vector3(5f, .5f, 5f), new Vector3(chicken.transform.position.x, .5f, chicken.transform.position.z));

            // This puts the chicken 4 units to the player's +x side, and a yaw of -90 degrees
            // turns its forward to -x, toward the player.
            chicken.transform.position = new Vector3(4f, .5f, -4f);
            chicken.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            Engine.Frame();
            Assert.True(chicken.GetComponent<ChasePlayer>().enabled);
            Assert.False(chicken.GetComponent<RandomMovement>().enabled || chicken.GetComponent<Bounce>().enabled);
            Assert.Equal(.5f, chicken.transform.position.y, 1);
            float distance = Vector3.Distance(chicken.transform.position, player.transform.position);
            Engine.Frames(10);
            // Ten frames of chasing are expected to close the distance by 0.38 to 0.45 units.
            Assert.InRange(distance - Vector3.Distance(chicken.transform.position, player.transform.position), .38f, .45f);

            chicken.GetComponent<Killable>().m_isStuned = true;
            Vector3 held = chicken.transform.position;
            Engine.Frames(10);
            Assert.Equal(held, chicken.transform.position);

            // At x 9.2 and facing +x, the wanderer is expected to have turned to face almost
            // straight along -x after a single frame.
            GameObject wanderer = Spawn("Chicken", new Vector3(9.2f, .5f, 3f));
            wanderer.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Engine.Frame();
            Assert.True(wanderer.transform.forward.x < -.9f);
        }

        [Fact]
        public void FallingChicksCancelGravityWithALiftAndStartStill()
        {
            Load(1);
            GameObject chick = Spawn("FallingChick", Vector3.zero);
            FallingChick settings = chick.GetComponent<FallingChick>();
            Vector3 force = chick.GetComponent<ConstantForce>().force;
            // The constant force cancels part of gravity, so the net vertical pull must fall
            // between the chick's m_minGravity and m_maxGravity; it pushes nothing sideways.
            Assert.InRange(force.y + Physics.gravity.y, settings.m_minGravity, settings.m_maxGravity);
            Assert.Equal(0f, force.x);
            chick.GetComponent<Rigidbody>().velocity = Vector3.one;
            chick.Kill();
            Engine.Frame();
            // A spawn after the kill is expected to reuse the same pooled object, with the
            // velocity set before the kill reset to zero.
            Assert.Same(chick, Spawn("FallingChick", Vector3.zero));
            Assert.Equal(Vector3.zero, chick.GetComponent<Rigidbody>().velocity);
        }

        [Fact]
        public void ArrowsMoveThePlayerAlongItsNewHeadingUntilReleased()
        {
            PlayerController player = StartRound();
            Input.Press(KeyCode.RightArrow);
            Engine.Frame();
            Vector3 from = player.transform.position;
            Engine.Frames(10);
            // After a first frame to turn, ten frames of holding the right arrow are expected to
            // move the player one unit along +x with z unchanged.
            Assert.Equal(from.x + 1f, player.transform.position.x, 3);
            Assert.Equal(from.z, player.transform.position.z, 3);
            Assert.Equal(90f, player.transform.eulerAngles.y, 2);
            Input.Release(KeyCode.RightArrow);
            Engine.Frame();
            from = player.transform.position;
            Engine.Frames(5);
            Assert.Equal(from, player.transform.position);
        }

        [Fact]
        public void StrikesAreRateLimitedSpinsChargeAndKillsAreCountedAndPooled()
        {
            PlayerController player = StartRound();
            Animator animator = player.GetComponent<Animator>();
            Killable chicken = StunnedChicken(s_front);
            Strike();
            Assert.Equal("Attack", animator.lastTrigger);
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            chicken.GetComponent<Renderer>().GetPropertyBlock(block);
            // A hit is expected to set the chicken's _Blink shader value to 1 through its property
            // block.
            Assert.Equal(1f, block.GetFloat(Shader.PropertyToID("_Blink")));
            AudioSource hit = Get<AudioSource>("EnemyHit");
            Assert.Equal("Hit", hit.clip.name);
            Assert.True(hit.isPlaying);
            Assert.True(Get<ParticleSystem>("HitFX(Clone)").isPlaying);

            animator.lastTrigger = null;
            // Only ten frames after the first strike, the second attack is ignored: no trigger and
            // the chicken still alive.
            Engine.Frames(10);
            Strike();
            Assert.Null(animator.lastTrigger);
            Assert.True(chicken.gameObject.activeSelf);
            // Fifty frames after the first strike an attack is accepted, and the second hit kills
            // the two-life chicken and parks it under the Pool object.
            Engine.Frames(40);
            Strike();
            Assert.Equal("Attack", animator.lastTrigger);
            Assert.False(chicken.gameObject.activeSelf);
            Assert.Equal("Pool", chicken.transform.parent.name);
            Assert.Equal("1", Text("Kills"));
            Engine.Frames(25);
            // The hit effect is expected to be gone 25 frames after the kill.
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "HitFX(Clone)");

            Killable chick = Spawn("FallingChick", s_front).GetComponent<Killable>();
            Engine.Frames(50);
            Input.Press(KeyCode.LeftControl);
            // Holding the attack key for 80 frames is expected to charge the spin, shown by the
            // loaded effect's emission being on.
            Engine.Frames(80);
            Assert.True(player.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "SpinLoadedFX(Clone)").emission.enabled);
            Input.Release(KeyCode.LeftControl);
            Engine.Frame();
            Assert.Equal("SuperAttack", animator.lastTrigger);
            Assert.Equal("Spin", player.GetComponent<AudioSource>().clip.name);
            Engine.Frame();
            Assert.False(chick.gameObject.activeSelf);
            // The spin kills the falling chick, yet the kill count stays at 1, so falling chicks
            // are not counted as kills.
            Assert.Equal("1", Text("Kills"));
        }

        [Fact]
        public void ShieldSlowsDrainsDropsWhenEmptyAndStunsChickens()
        {
            PlayerController player = StartRound();
            Game game = Object.FindObjectOfType<Game>();
            Slider bar = Get<Slider>("ShieldBar");
            // At z -2.7 the chicken stands 1.3 units in front of the player, close enough for the
            // raised shield to stun it within two frames.
            Killable chicken = Spawn("Chicken", new Vector3(0f, .5f, -2.7f)).GetComponent<Killable>();
            Input.Press(KeyCode.LeftAlt);
            Engine.Frames(2);
            Assert.True(chicken.m_isStuned);
            Assert.True(chicken.m_stunFx.isPlaying);
            Assert.Equal("ShieldHit", Get<AudioSource>("EnemyHit").clip.name);
            // The stunned chicken is moved away so it cannot touch the player during the rest of
            // the test.
            chicken.transform.position = new Vector3(8f, .5f, 8f);

            Input.Press(KeyCode.UpArrow);
            Engine.Frame();
            Vector3 from = player.transform.position;
            Engine.Frames(10);
            // Ten frames of 0.02 seconds are 0.2 seconds, so blocking movement covers
            // m_playerBlockSpeed times 0.2.
            Assert.Equal(game.m_playerBlockSpeed * .2f, Vector3.Distance(from, player.transform.position), 3);
            Input.Release(KeyCode.UpArrow);
            // The shield has been held for 13 frames (2 + 1 + 10), so at one unit per second the
            // bar reads 4 - 13 × 0.02 = 3.74.
            Assert.Equal(4f - 13 * Time.deltaTime, bar.value, 3);

            // By now the shield has been held past four seconds, so the bar is empty and turns
            // red, and the stun has worn off.
            Engine.Frames(200);
            Assert.False(chicken.m_isStuned);
            Assert.False(chicken.m_stunFx.isPlaying);
            chicken.gameObject.Kill();
            Assert.Equal(Color.red, Get<Image>("ShieldBar").color);
            Input.Release(KeyCode.LeftAlt);
            Engine.Frame();
            Input.Press(KeyCode.LeftAlt);
            Engine.Frames(2);
            // With the bar empty, raising the shield again leaves its collider off.
            Assert.False(player.GetComponentsInChildren<Collider>().Single(c => c.tag == "Shield").enabled);
            Input.Release(KeyCode.LeftAlt);
            Engine.Frames(200);
            // Two hundred frames lowered refill the bar to 4 and turn it white, after which the
            // shield works again.
            Assert.Equal(4f, bar.value);
            Assert.Equal(Color.white, Get<Image>("ShieldBar").color);
            Input.Press(KeyCode.LeftAlt);
            Engine.Frame();
            Assert.True(player.GetComponentsInChildren<Collider>().Single(c => c.tag == "Shield").enabled);
        }

        [Fact]
        public void GameOverSavesTheRoundOnceAndShowsThePanelAndBanner()
        {
            PlayerPrefs.SetInt("TotalScore", 5);
            PlayerPrefs.SetFloat("HighScore", 100f);
            PlayerController player = StartRound();
            KillChickenInFront();
            TouchPlayer();
            // One kill takes the total from 5 to 6, while the short round leaves the high score of
            // 100 alone.
            Assert.Equal(6, PlayerPrefs.GetInt("TotalScore"));
            Assert.Equal(100f, PlayerPrefs.GetFloat("HighScore"));
            Assert.Equal(1, PlayerPrefs.GetInt("KilledFowl"));
            Assert.False(player);
            Assert.True(Get<Transform>("GameOver"));
            Assert.Equal("1", Text("GameOverFowls"));
            Assert.True(BannerView.Last.IsShown);

            // After game over a new chicken and a frame leave Kills at 1.
            Spawn("Chicken", new Vector3(0f, .5f, -12f));
            Engine.Frame();
            Assert.Equal("1", Text("Kills"));

            // The high score is cleared so the next round's time replaces it.
            PlayerPrefs.SetFloat("HighScore", 0f);
            Click("Retry");
            Engine.Frame();
            // Holding the down arrow is expected to end the round within 80 frames, with a time
            // between 1.3 and 1.5 seconds and no kill added to the total of 6.
            Input.Press(KeyCode.DownArrow);
            Engine.Frames(80);
            Assert.True(Get<Transform>("GameOver"));
            Assert.Equal(6, PlayerPrefs.GetInt("TotalScore"));
            Assert.InRange(PlayerPrefs.GetFloat("HighScore"), 1.3f, 1.5f);
        }

        [Fact]
        public void TimerRunsUntilGameOverAndKillsFollowTheCount()
        {
            StartRound();
            Engine.Frames(49);
            Assert.Equal("1.00", Text("Timer"));
            KillChickenInFront();
            Assert.Equal("1", Text("Kills"));
            TouchPlayer();
            // After game over the timer text must stay frozen through later frames.
            string final = Text("Timer");
            Engine.Frames(20);
            Assert.Equal(final, Text("Timer"));
        }

        [Fact]
        public void RetryAfterAChickenOnTheSpawnPointPlaysANewRoundAndMenuReturnsToTheMenu()
        {
            PlayerController first = StartRound();
            // 150 frames let eggs hatch so that Killables exist when the round ends, as the next
            // assert checks.
            Engine.Frames(150);
            TouchPlayer();
            Assert.NotEmpty(Object.FindObjectsOfType<Killable>());
            // Retry must clear the chickens, including the one left on the spawn point, and spawn
            // a new player that is still alive ten frames later.
            Click("Retry");
            Engine.Frame();
            Assert.Empty(Object.FindObjectsOfType<Killable>());
            Assert.Empty(Object.FindObjectsOfType<Morph>());
            PlayerController player = Object.FindObjectOfType<PlayerController>();
            Assert.True(player && player != first);
            Engine.Frames(10);
            Assert.True(player);
            Assert.False(GameObject.Find("GameOver"));
            Assert.False(BannerView.Last.IsShown);
            Assert.Equal("0", Text("Kills"));

            TouchPlayer();
            // Menu is expected to load scene 0, with a MainMenu and no Game.
            Click("Menu");
            Engine.Frame();
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Object.FindObjectOfType<MainMenu>());
            Assert.False(Object.FindObjectOfType<Game>());
        }
    }
}
