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
		Engine.Frame (FrameTime);
	}

	void Load(string level)
	{
		if (level == GameplayScene.Name)
			Engine.Load (level, () => GameplayScene.Build (isReverseLevel));
		else
			Console.WriteLine ("(the game asks for the scene " + level + ")");
	}

	// A line is "wait SECONDS", "crash", a slider's name and value, or a public method of GamePlayManager
	// with its arguments; each but "wait" is followed by one frame.
	public void Do(string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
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

	public string Screen()
	{
		string canvases = string.Join (", ", UnityEngine.Object.FindObjectsOfType (typeof(Canvas)).Cast<Canvas> ().Where (c => c.enabled).Select (c => c.name));
		string instruction = GamePlayManager.Instance.IsInstructionAvlaiable ? " | instruction " + GlobalVariables.mInsState : "";
		return "[" + GlobalVariables.mGameState + " | speed " + Text ("SpeedText") + " | XP " + Text ("XPGained") + " | stars " + Stars
			+ " | time " + Text ("Timer") + " | coins " + GameManager.Instance.totalCoins + " | camera " + GlobalVariables.mCameraMode
			+ " | warning \"" + Text ("WarningText") + "\"" + instruction + "]\n  on: " + canvases;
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
