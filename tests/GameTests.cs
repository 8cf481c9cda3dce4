// Tests of the game's features, through the level that example/ builds and its commands.
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh instance runs for each test, so the constructor wipes PlayerPrefs and its file and
/// launches again; tests run one at a time because the scene, Time, the prefs and Console output
/// are static.
/// </summary>
public class GameTests {
	/// <summary>
	/// Collects everything printed, including Debug.Log lines such as sound jump that Count matches
	/// as whole lines.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		PlayerPrefs.DeleteAll();
		Relaunch();
	}

	void Relaunch() {
		// Resetting both makes PlayGamesPlatform.Activate build a new, signed-out platform instead
		// of reusing the one left by an earlier launch.
		Social.Active = null;
		PlayGamesPlatform.Instance = null;
		// Set before Launch so the start's output is counted too; PlayerPrefs are not cleared
		// here, so a relaunch keeps them like a second run.
		System.Console.SetOut(log);
		Program.Launch();
	}

	void Do(params string[] commands) {
		foreach (var command in commands)
			Assert.Null(Program.Do(command));
	}

	int Count(string line) => log.ToString().Split(System.Environment.NewLine).Count(l => l == line);

	static T Find<T>() => Object.FindObjectsOfType<T>()[0];

	static Rigidbody2D Body() => Find<PlayerBehaviour>().GetComponent<Rigidbody2D>();

	[Fact]
	public void HoldingChargesAJumpThatReleaseFiresOnce() {
		var frog = Find<PlayerBehaviour>();
		// Thirty frames are half a second of holding; the later run 2 lets the release reach an
		// Update.
		Do("CanAddForceON", "run 30");
		Assert.Equal(1000, frog.jumpForce, 0);
		Assert.Equal(0.75, frog.frogScale.localScale.y, 2);
		Do("run 30");
		Assert.Equal(0.6, frog.frogScale.localScale.y, 1);
		Do("CanAddForceOFF", "run 2");
		Assert.Equal(40, Body().velocity.y, 1);
		Assert.Equal(0, frog.jumpForce);
		Assert.Equal(1, frog.frogScale.localScale.y);
		Assert.Equal(1, Count("sound charge"));
		Assert.Equal(1, Count("sound jump"));
	}

	[Fact]
	public void PlatformsDriftToTheirHeightAndTheWorldScrollsWhileTheFrogStandsStill() {
		var scenario = GameObject.Find("Scenario").transform;
		var platform = Find<SinglePlatformBehaviour>();
		var start = scenario.position.y;
		Body().velocity = new Vector2(0, 5);
		Do("run 120");
		Assert.Equal(start, scenario.position.y);
		Assert.Same(scenario, platform.transform.parent);
		Assert.InRange(platform.transform.position.y, platform.posToGo - 0.1f, platform.posToGo);
		Body().velocity = new Vector2(0, 0);
		Do("run 60");
		// Sixty frames are one second, so the expected drop of 5 is five units per second while
		// the frog stands still.
		Assert.Equal(start - 5, scenario.position.y, 1);
		Find<PlayerBehaviour>().transform.position = new Vector3(0, -3, 0);
		Do("run 60");
		Assert.Equal(start - 5, scenario.position.y, 1);
		Assert.Equal(1, Count("spawn Platform"));
		Do("land", "run 1");
		Assert.Equal(2, Count("spawn Platform"));
		Assert.Equal(2, Count("spawn Fly"));
	}

	[Fact]
	public void LandingFromAboveScoresOnceThenThePlatformSinksAndSlidesAway() {
		var frog = GameObject.FindWithTag("Player");
		var platform = Find<SinglePlatformBehaviour>().transform;
		Body().velocity = new Vector2(0, 5);
		Do("run 120");
		Body().velocity = new Vector2(0, 0);
		// Here the frog is below the platform with no velocity, and in the next contact above it
		// but rising; neither may score, unlike the two lands below, which score once between
		// them.
		platform.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(frog));
		frog.transform.position = new Vector3(0, 10, 0);
		Body().velocity = new Vector2(0, 5);
		platform.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(frog));
		Assert.Equal(0, PlayerPrefs.GetInt("score"));
		Do("land", "land");
		Assert.Equal(1, PlayerPrefs.GetInt("score"));
		// Measured against the parent Scenario, so the world's scroll does not count.
		var y = platform.position.y - platform.parent.position.y;
		Do("run 30");
		Assert.Equal(y - 1, platform.position.y - platform.parent.position.y, 1);
		Body().velocity = new Vector2(0, 5);
		Do("run 30");
		Assert.Equal(y - 6, platform.position.y - platform.parent.position.y, 1);
	}

	[Fact]
	public void TheColliderIsOffWhileAPlatformLiesAcrossTheLineOverTheHead() {
		var frog = Find<PlayerBehaviour>();
		var platform = Find<SinglePlatformBehaviour>().transform;
		// LineStart and LineEnd sit 0.6 and 2 above the frog, so a platform 1.5 above it crosses
		// the line; moved 3 to the side, its box, 1 wide each way, spans 2 to 4 and misses it.
		platform.position = frog.transform.position + new Vector3(0, 1.5f, 0);
		Do("run 1");
		Assert.False(frog.boxCollider.enabled);
		platform.position = frog.transform.position + new Vector3(3, 1.5f, 0);
		Do("run 1");
		Assert.True(frog.boxCollider.enabled);
	}

	[Fact]
	public void TheHudFollowsThePrefsAndANewBestSoundsOnceALife() {
		var frog = Find<PlayerBehaviour>();
		// Prefs are written directly and run 1 lets the HUD pick them up; scores of 6 and 7 both
		// beat the best of 5, yet the new-best sound is expected once.
		PlayerPrefs.SetInt("bestScore", 5);
		PlayerPrefs.SetInt("FlyScore", 7);
		PlayerPrefs.SetInt("score", 5);
		Do("run 1");
		Assert.Equal(new[] { "5", "5", "BEST 5", "7" }, new[] { frog.score.text, frog.deadMenuScore.text, frog.bestScore.text, frog.flyScore.text });
		PlayerPrefs.SetInt("score", 6);
		Do("run 1");
		PlayerPrefs.SetInt("score", 7);
		Do("run 1");
		Assert.Equal(7, PlayerPrefs.GetInt("bestScore"));
		Assert.Equal(1, Count("sound best"));
	}

	[Fact]
	public void TheSpikeKillsAndTheAdSpawnsEverySecondDeath() {
		var frog = Find<PlayerBehaviour>();
		// The spike message reaches the frog at once; CanAddForceON after death is expected to
		// leave canAddForce off.
		Do("spike", "run 1", "CanAddForceON", "run 1");
		Assert.True(Body().isKinematic);
		Assert.Equal(0, PlayerPrefs.GetInt("alive"));
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("Camera: Shake"), Count("Menu: ShowDead"), Count("sound dead") });
		Assert.DoesNotContain(frog.button, Engine.scene);
		Assert.True(frog.music.volume < 1 && frog.music.pitch < 1);
		Assert.Equal("die0", frog.frogSprite.sprite.name);
		Assert.False(frog.canAddForce);
		Assert.Equal(0, Count("spawn AdMob"));
		// Relaunch keeps the prefs, so the next spike is the second death and the ad prefab is
		// expected to spawn.
		Relaunch();
		Do("spike");
		Assert.Equal(1, Count("spawn AdMob"));
		Assert.Equal(0, PlayerPrefs.GetInt("ShowAd"));
	}

	[Fact]
	public void TouchingAFlyAddsItAndRemovesIt() {
		Do("fly");
		Assert.Equal(1, PlayerPrefs.GetInt("FlyScore"));
		// The touched fly is expected to have left the scene, so no fly remains to pick.
		Assert.Equal("no fly", Program.Do("fly"));
	}

	[Fact]
	public void BuySkinTakesFiftyFliesOnceAndAnOwnedSkinIsFree() {
		var shop = Find<ButtonController>();
		// 49 is one short of the 50 a skin costs; 100 pays once, and the second BuySkin 3 is
		// expected to be free as the skin is owned.
		PlayerPrefs.SetInt("FlyScore", 49);
		Do("BuySkin 3");
		Assert.Equal(0, PlayerPrefs.GetInt("3unlocked"));
		PlayerPrefs.SetInt("FlyScore", 100);
		Do("BuySkin 3", "BuySkin 3", "run 1");
		Assert.Equal(50, PlayerPrefs.GetInt("FlyScore"));
		Assert.Equal("idle3", Find<PlayerBehaviour>().frogSprite.sprite.name);
		Do("BuySkin 0", "run 1");
		Assert.Equal(50, PlayerPrefs.GetInt("FlyScore"));
		Assert.Equal(0, PlayerPrefs.GetInt("CharSpriteIndex"));
		Assert.Equal(new[] { 1f, 100 / 255f }, new[] { shop.buyButton[0].image.color.a, shop.buyButton[3].image.color.a });
		Assert.Same(shop.skin[3], shop.buyButton[3].transform.FindChild("skin").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(new[] { 1, 3 }, new[] { shop.buyButton[3].transform.childCount, shop.buyButton[4].transform.childCount });
	}

	[Fact]
	public void HideShopShowsTheMainOrTheDeadMenu() {
		Do("Shop", "HideShop", "spike", "HideShop");
		// ShowDead is counted twice: once for the spike death and once for HideShop after it.
		Assert.Equal(new[] { 1, 1, 2 }, new[] { Count("Menu: ShowShop"), Count("Menu: ShowMain"), Count("Menu: ShowDead") });
	}

	[Fact]
	public void MusicTogglesAndStartRestoresIt() {
		var music = Find<PlayerBehaviour>().music.gameObject;
		Do("Music");
		Assert.False(music.activeSelf);
		Relaunch();
		music = Find<PlayerBehaviour>().music.gameObject;
		Assert.False(music.activeSelf);
		Do("Music");
		Assert.True(music.activeSelf);
		// A stored value other than 0 or 1 is expected to become 0 on the next toggle.
		PlayerPrefs.SetInt("music", 5);
		Do("Music");
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
	}

	[Fact]
	public void ReplayAndMenuLoadTheLevelAgainAndOnlyReplayHidesTheMenus() {
		var frog = GameObject.FindWithTag("Player");
		// Run 2 gives a pending LoadLevel a frame to be carried out after its Updates, and the new
		// level a frame of Start and Update.
		Do("Replay", "run 2");
		Assert.NotSame(frog, GameObject.FindWithTag("Player"));
		Assert.Equal(1, Count("Menu: HideEverything"));
		Do("Menu", "run 2");
		Assert.Equal(1, Count("Menu: HideEverything"));
		Assert.Equal(3, Count("spawn Platform"));
	}

	[Fact]
	public void OnlyTheFirstLaunchSignsInAndRankingReportsTheBestScore() {
		// The constructor's launch already printed to the same log, so a count of 1 after two
		// launches means the second one did not sign in.
		Relaunch();
		Assert.Equal(1, Count("signed in"));
		PlayerPrefs.SetInt("bestScore", 4);
		Do("Ranking");
		Assert.Equal(2, Count("signed in"));
		Assert.Equal(1, Count("leaderboard YOUR_LEADERBOARD_ID 4"));
		Do("Replay", "run 2");
		Assert.Equal(2, Count("report YOUR_LEADERBOARD_ID 4"));
	}

	[Fact]
	public void RateOpensTheStorePage() {
		Do("Rate");
		Assert.Contains("open https://play.google.com/store/apps/details?id=", log.ToString());
	}

	[Fact]
	public void BothCloudLayersScrollWithTimeAndLayerZeroFollowsTheFrog() {
		var clouds = Object.FindObjectsOfType<CloudsOffset>().Select(c => c.GetComponent<Renderer>().material).ToArray();
		// Time.time keeps growing across frames and tests, so the expectations are built from it;
		// the frog at 40 is expected to set layer 0's y offset to 0.2.
		Find<PlayerBehaviour>().transform.position = new Vector3(0, 40, 0);
		Do("run 1");
		Assert.Equal(new[] { 0.01f * Time.time, 0.2f, 0.02f * Time.time, 0 }, new[] { clouds[0].mainTextureOffset.x, clouds[0].mainTextureOffset.y, clouds[1].mainTextureOffset.x, clouds[1].mainTextureOffset.y });
	}
}
