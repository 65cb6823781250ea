// The example host: it stands where Unity would. It loads the gameplay scene, runs its frames and hands
// each typed line to the game, then prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host {

	public const float FrameTime = 0.05f;
	readonly bool isReverseLevel;

	// Options: "endless" for the endless mode, "reverse" for a reverse level.
	public Host(params string[] options)
	{
		GlobalVariables.isEndlessMode = options.Contains ("endless");
		isReverseLevel = options.Contains ("reverse");
		// What the menu scene would have set before.
		PlayerPrefs.SetInt ("CurrentLevel_Playerpref", 1);
		Time.timeScale = 1;
		Engine.LevelLoader = Load;
		Load (GameplayScene.Name);
	}

	// A loaded scene runs the frame that starts it at once, before anything is printed.
	void Load(string level)
	{
		if (level == GameplayScene.Name) {
			Engine.Load (level, () => GameplayScene.Build (isReverseLevel));
			Engine.Frame (FrameTime);
		} else
			Console.WriteLine ("(the game asks for the scene " + level + ")");
	}

	// A line is "wait SECONDS", "crash", a slider's name and value, or a public method of GamePlayManager
	// with its arguments; each but "wait" is followed by one frame.
	public void Do(string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		EndShortSounds ();
		MethodInfo method = typeof(GamePlayManager).GetMethod (words [0]);
		if (words [0] == "wait") {
			for (int i = 0; i < Math.Round (float.Parse (words [1], CultureInfo.InvariantCulture) / FrameTime); i++)
				Engine.Frame (FrameTime);
			return;
		}
		if (words [0] == "crash") {
			TrainMovementScript.Instance.Engine.SendMessage ("OnTriggerEnter", GameObject.Find ("Obstacle").GetComponent<Collider> ());
		} else if (method != null) {
			object[] args = method.GetParameters ().Select (p => Argument (p, words.ElementAtOrDefault (p.Position + 1))).ToArray ();
			method.Invoke (GamePlayManager.Instance, BindingFlags.DoNotWrapExceptions, null, args, null);
		} else {
			GameObject.Find (words [0]).GetComponent<Slider> ().value = float.Parse (words [1], CultureInfo.InvariantCulture);
		}
		Engine.Frame (FrameTime);
	}

	// A sound that does not loop (a click, a door, a jingle) is heard on the line that played it and ends
	// before the next; the crowd and the engine sounds loop.
	static void EndShortSounds()
	{
		SoundController sound = SoundController.Instance;
		AudioSource[] loops = { sound._TrainCrowd, sound._TrainIdle, sound._TrainSlow, sound._TrainFast };
		foreach (AudioSource source in Sounds ().Except (loops))
			source.Stop ();
	}

	static AudioSource[] Sounds()
	{
		return UnityEngine.Object.FindObjectsOfType (typeof(AudioSource)).Cast<AudioSource> ().ToArray ();
	}

	static object Argument(ParameterInfo parameter, string word)
	{
		if (word == null)
			return parameter.DefaultValue;
		if (parameter.ParameterType == typeof(Transform))
			return GameObject.Find (word).transform;
		if (parameter.ParameterType.IsEnum)
			return Enum.Parse (parameter.ParameterType, word);
		return Convert.ChangeType (word, parameter.ParameterType, CultureInfo.InvariantCulture);
	}

	public static string Text(string name)
	{
		return GameObject.Find (name).GetComponent<Text> ().text;
	}

	public static int Stars
	{
		get { return (int)typeof(GamePlayManager).GetField ("unlockedStars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (GamePlayManager.Instance); }
	}

	// The HUD and the canvases that are on, with the texts of the pop-ups; then the train and the passengers;
	// then the junctions, the pattern's sky, light and weather, and the sound.
	public string Screen()
	{
		string canvases = string.Join (", ", UnityEngine.Object.FindObjectsOfType (typeof(Canvas)).Cast<Canvas> ().Where (c => c.enabled).Select (c => c.name + PopUpTexts (c)));
		string instruction = GamePlayManager.Instance.IsInstructionAvlaiable ? " | instruction " + GlobalVariables.mInsState : "";
		return "[" + GlobalVariables.mGameState + " | speed " + Text ("SpeedText") + " | XP " + Text ("XPGained") + " | stars " + Stars
			+ " | time " + Text ("Timer") + " | coins " + GameManager.Instance.totalCoins + " | camera " + GlobalVariables.mCameraMode
			+ " | warning \"" + Text ("WarningText") + "\"" + instruction + "]\n  on: " + canvases + "\n  " + Train () + "\n  " + World ();
	}

	static string Train()
	{
		TrainMovementScript train = TrainMovementScript.Instance;
		CharacterAnimSelector[] passengers = UnityEngine.Object.FindObjectsOfType (typeof(CharacterAnimSelector)).Cast<CharacterAnimSelector> ().ToArray ();
		return "speed text " + ColourName (GameObject.Find ("SpeedText").GetComponent<Text> ().color) + ", limit " + Text ("MaxSpeedText")
			+ ", progress " + Math.Round (GameObject.Find ("Progress").GetComponent<Slider> ().value * 100) + "%"
			+ " | doors " + (train._Doors [0].activeSelf ? "closed" : "open") + ", head lights " + (train._HeadLights [0].activeSelf ? "on" : "off")
			+ " | passengers in view " + passengers.Length + ", walking " + passengers.Count (p => p.walk)
			+ ", left the train " + passengers.Count (p => p.name.EndsWith ("(Clone)"));
	}

	static string World()
	{
		string junctions = string.Join (", ", UnityEngine.Object.FindObjectsOfType (typeof(TrackChanger)).Cast<TrackChanger> ().Select (j => j.transform.position.z
			+ (j._OtherRail.activeSelf ? " switched" : " straight") + (j.transform.GetChild (0).gameObject.activeSelf ? " with arrow" : "")));
		PatternManager patterns = PatternManager.Instance;
		return "junctions " + junctions + " | skybox " + (RenderSettings.skybox ? RenderSettings.skybox.name : "none")
			+ ", light " + string.Join (" ", patterns.lights.Where (l => l.activeSelf).Select (l => l.name))
			+ ", weather " + (patterns.Patterns [patterns.currentPatternId]._weatherEffect.activeSelf ? "shown" : "hidden")
			+ " | sound " + (AudioListener.volume > 0 ? "on" : "off") + " (icon " + GameObject.Find ("SoundIcon").GetComponent<Image> ().sprite.name
			+ "), playing " + string.Join (", ", Sounds ().Where (s => s.isPlaying).Select (s => s.name));
	}

	static string PopUpTexts(Canvas canvas)
	{
		if (!canvas.GetComponent<ButtonAnims> ())
			return "";
		Text[] texts = canvas.GetComponentsInChildren<Text> ().Where (t => t.gameObject.activeInHierarchy && t.text != "").ToArray ();
		return texts.Length > 0 ? " (" + string.Join (", ", texts.Select (t => t.name + " \"" + t.text + "\"")) + ")" : "";
	}

	static string ColourName(Color colour)
	{
		return colour.Equals (Color.red) ? "red" : colour.Equals (Color.white) ? "white" : colour.r + "/" + colour.g + "/" + colour.b;
	}

	static void Main(string[] args)
	{
		Host host = new Host (args);
		Console.WriteLine (host.Screen ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			try {
				host.Do (line);
			} catch (Exception e) {
				Console.WriteLine ("error: " + e.Message);
			}
			Console.WriteLine (host.Screen ());
		}
	}
}
