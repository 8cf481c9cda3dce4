// Does the engine's part: builds level 0 in code, runs its frames and hands it the taps and
// contacts typed on standard input, one command a line.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	// The platform that the frog rests on, while it does.
	static GameObject stand;

	/// <summary>
	/// Status is printed once after launch and again after every other line, rejected ones
	/// included; input ends at end of stream or at a line that is exactly quit.
	/// </summary>
	public static void Main() {
		Launch();
		System.Console.WriteLine(Status());
		for (string line; (line = System.Console.ReadLine()) != null && line != "quit";) {
			var answer = Do(line);
			if (answer != null)
				System.Console.WriteLine(answer);
			System.Console.WriteLine(Status());
		}
	}

	/// <summary>
	/// Engine.Load clears the scene and calls back through Engine.build, so the delegate has to be
	/// set first; the single 1/60 s frame then lets each enabled behaviour run Start and one Update
	/// before any command.
	/// </summary>
	public static void Launch() {
		Engine.build = Build;
		Engine.Load(0);
		Engine.Frame(1 / 60f);
	}

	// Carries out one command; answers a line when it can't.
	public static string Do(string line) {
		// At most one argument, and only an integer: run 30 gives n = 30, a bare run leaves n at 0
		// and runs no frame, and run x or three words are rejected before anything changes.
		var words = line.Split(' ');
		int n = 0;
		if (words.Length > 2 || words.Length == 2 && !int.TryParse(words[1], out n))
			return "unknown command: " + line;
		var frog = GameObject.FindWithTag("Player");
		if (words[0] == "run") {
			// Each frame first keeps a standing frog on its platform: while both are still in the
			// scene and the frog is not rising, it is put back on top and both get
			// OnCollisionStay2D; a positive vy, such as after a jump, or a removed platform ends
			// the stand for good.
			for (; n > 0; n--) {
				if (stand != null && Engine.scene.Contains(stand) && Engine.scene.Contains(frog) && frog.GetComponent<Rigidbody2D>().velocity.y <= 0) {
					Rest(frog);
					Contact("OnCollisionStay2D", frog, stand);
				}
				else
					stand = null;
				Engine.Frame(1 / 60f);
			}
		}
		else if (words[0] == "land") {
			// FindObjectsOfType sees only scene objects, so the prefab is never picked; sorting by
			// y ascending and taking the last gives the highest platform.
			stand = Object.FindObjectsOfType<SinglePlatformBehaviour>().Select(p => p.gameObject).OrderBy(p => p.transform.position.y).LastOrDefault();
			if (stand == null)
				return "no platform";
			// Zeroing velocity lets the next run keep the stand; the enter message goes out here,
			// without a frame.
			frog.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
			Rest(frog);
			Contact("OnCollisionEnter2D", frog, stand);
		}
		else if (words[0] == "fly") {
			// Nearest by Manhattan distance: a fly at (1, 2) with the frog at (0, -1) scores 1 + 3
			// = 4. Only the frog gets the trigger message.
			var fly = Flies().OrderBy(c => System.Math.Abs(c.transform.position.x - frog.transform.position.x) + System.Math.Abs(c.transform.position.y - frog.transform.position.y)).FirstOrDefault();
			if (fly == null)
				return "no fly";
			frog.SendMessage("OnTriggerEnter2D", fly);
		}
		else if (words[0] == "spike")
			frog.SendMessage("OnCollisionEnter2D", new Collision2D(GameObject.FindWithTag("Spike")));
		else {
			// A button's event goes to the object that holds the method, as Unity's UI sends it.
			var holder = Object.FindObjectsOfType<MonoBehaviour>()
				.FirstOrDefault(b => b.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.GetParameters().Length == words.Length - 1);
			// The holder is the first active behaviour whose own type declares a public instance
			// method of that name with as many parameters as arguments, so BuySkin 3 needs a
			// one-parameter BuySkin.
			if (holder == null)
				return "unknown command: " + line;
			// SendMessage reaches every behaviour on the holder's object; with no argument it
			// passes null, which the stub turns into a call without parameters, and otherwise the
			// boxed n.
			holder.gameObject.SendMessage(words[0], words.Length > 1 ? n : null);
		}
		return null;
	}

	static System.Collections.Generic.IEnumerable<Collider2D> Flies() => Object.FindObjectsOfType<Collider2D>().Where(c => c.gameObject.tag == "Fly");

	/// <summary>
	/// Puts the frog's centre above the platform's by half of both box heights so the boxes just
	/// touch: 0.5 for the platform and the stub's default 1 for the frog give 0.75; x is taken from
	/// the platform too.
	/// </summary>
	static void Rest(GameObject frog) {
		var height = (stand.GetComponent<BoxCollider2D>().size.y + frog.GetComponent<BoxCollider2D>().size.y) / 2;
		frog.transform.position = stand.transform.position + new Vector3(0, height, 0);
	}

	static void Contact(string message, GameObject a, GameObject b) {
		a.SendMessage(message, new Collision2D(b));
		b.SendMessage(message, new Collision2D(a));
	}

	// The level as a player would see it.
	public static string Status() {
		var p = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
		// Lists the index of each buy button whose skin child has a sprite, with * when its image
		// alpha is exactly 1; buttons without a sprite are dropped by the null filter below.
		var skins = Object.FindObjectsOfType<ButtonController>()[0].buyButton
			.Select((b, i) => b.transform.FindChild("skin").GetComponent<SpriteRenderer>().sprite == null ? null : i + (b.image.color.a == 1 ? "*" : ""));
		var clouds = Object.FindObjectsOfType<CloudsOffset>().Select(c => "(" + c.GetComponent<Renderer>().material.mainTextureOffset + ")");
		return "score " + p.score.text + " | " + p.bestScore.text + " | flies " + p.flyScore.text
			+ " | alive " + PlayerPrefs.GetInt("alive") + " | sprite " + p.frogSprite.sprite.name
			+ " | vy " + p.GetComponent<Rigidbody2D>().velocity.y.ToString("0.##") + " | force " + p.jumpForce.ToString("0.##")
			+ " | collider " + (p.boxCollider.enabled ? "on" : "off") + " | music " + (p.music.gameObject.activeSelf ? "on" : "off")
			+ " | skins " + string.Join(",", skins.Where(s => s != null))
			+ " | platforms " + Object.FindObjectsOfType<SinglePlatformBehaviour>().Length
			+ " | flies " + Flies().Count()
			+ " | clouds " + string.Join(" ", clouds);
	}

	/// <summary>
	/// Position is set after parenting, so y is a world height: FrogScale at -1 under the frog at
	/// -1 sits at local 0.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float y = 0) {
		var g = new GameObject(name);
		g.transform.SetParent(parent);
		g.transform.position = new Vector3(0, y, 0);
		return g;
	}

	// Kept out of the scene: nothing updates or finds it; its clones join.
	static GameObject Prefab(string name) {
		var g = Make(name);
		Engine.scene.Remove(g);
		return g;
	}

	static Text Label(string name) => Make(name).AddComponent<Text>();

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static Sprite[] Sprites(string name) => Enumerable.Range(0, 12).Select(i => new Sprite { name = name + i }).ToArray();

	// Level 0, as the scene would hold it.
	public static void Build(int level) {
		var music = Make("Music").AddComponent<AudioSource>();
		var menu = Make("Menu").AddComponent<Animator>();

		var frog = Make("Frog", null, -1);
		frog.tag = "Player";
		frog.AddComponent<Rigidbody2D>();
		frog.AddComponent<BoxCollider2D>();
		frog.AddComponent<AudioSource>();
		var player = frog.AddComponent<PlayerBehaviour>();
		player.deadSound = Clip("dead");
		player.scoreSound = Clip("fly");
		player.newBestSound = Clip("best");
		player.jumpSound = Clip("jump");
		player.addForceSound = Clip("charge");
		player.frogScale = Make("FrogScale", frog.transform, -1).transform;
		player.frogSprite = player.frogScale.gameObject.AddComponent<SpriteRenderer>();
		// With the frog at -1, the line runs from 0.6 to 2 above the frog's centre and moves with
		// it as a child.
		player.lineStart = Make("LineStart", frog.transform, -0.4f).transform;
		player.lineEnd = Make("LineEnd", frog.transform, 1).transform;
		player.idle = Sprites("idle");
		player.jump = Sprites("jump");
		player.die = Sprites("die");
		player.score = Label("Score");
		player.bestScore = Label("BestScore");
		player.flyScore = Label("FlyScore");
		player.deadMenuScore = Label("DeadMenuScore");
		player.button = Make("JumpButton");
		player.button.AddComponent<Image>();
		player.menu = menu;
		player.camAnimator = Make("Camera").AddComponent<Animator>();
		player.music = music;
		player.admobInst = Prefab("AdMob");

		var platform = Prefab("Platform");
		// The platform box is 2 wide and 0.5 high, on layer 8 of the stub's table.
		platform.layer = LayerMask.NameToLayer("Platform");
		platform.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
		var single = platform.AddComponent<SinglePlatformBehaviour>();
		single.platformSprite = platform.AddComponent<SpriteRenderer>();
		single.clouds = Sprites("cloud").Take(5).ToArray();
		single.scoreSound = Clip("score");
		var fly = Prefab("Fly");
		fly.tag = "Fly";
		fly.AddComponent<BoxCollider2D>();
		var scenario = Make("Scenario").AddComponent<PlatformController>();
		scenario.frogChar = frog.transform;
		scenario.spawners = new[] { Make("Spawner", null, 6).transform };
		scenario.platform = platform;
		scenario.fly = fly;

		Make("Spike", null, -6).tag = "Spike";
		// Two cloud layers with factors 0.01 and 0.02, which the cloud test multiplies by
		// Time.time for the expected x offsets.
		for (int i = 0; i < 2; i++) {
			var clouds = Make("Clouds" + i).AddComponent<CloudsOffset>();
			clouds.gameObject.AddComponent<Renderer>();
			clouds.i = i;
			clouds.factor = 0.01f * (i + 1);
		}

		var buttons = menu.gameObject.AddComponent<ButtonController>();
		// Twelve buttons under Menu, each with an Image and children skin, Text and FlyMenu;
		// Status and the shop test look up the skin child by name.
		buttons.buyButton = Enumerable.Range(0, 12).Select(i => {
			var b = Make("BuySkin" + i, menu.transform);
			b.AddComponent<Image>();
			Make("skin", b.transform).AddComponent<SpriteRenderer>();
			Make("Text", b.transform);
			Make("FlyMenu", b.transform);
			return b.AddComponent<Button>();
		}).ToArray();
		buttons.skin = Sprites("skin");
		buttons.menu = menu;
		buttons.click = Clip("click");
		buttons.music = music.gameObject;
	}
}
