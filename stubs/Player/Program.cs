// Stand-in for the Unity player: loads the first scene, runs frames and turns typed commands (standard input or a file) into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PlayerHost
{
	public static class Program
	{
		const string USAGE =
			"commands, one a line:\n" +
			"  frames N | seconds S             run N frames / S seconds of game time\n" +
			"  tap|press|move|release X Y       the finger (mouse button 0) at a screen point\n" +
			"  tap|press|move|release NAME      ... on the named object, where its camera shows it\n" +
			"  key KEYCODE                      press and let go of a key (e.g. key Escape)\n" +
			"  tilt X Y Z                       the device's acceleration\n" +
			"  show                             what is visible: the screen, objects with a renderer, their texts\n" +
			"  quit";

		static Vector3 pointer;

		public static int Main(string[] args)
		{
			TextReader commands = args.Length > 0 ? new StreamReader(args[0]) : Console.In;

			Launch();

			string line;
			while ((line = commands.ReadLine()) != null)
			{
				if (!Command(line))
				{
					break;
				}
			}
			return 0;
		}

		/// <summary>Loads the first scene, as the player does when the game starts.</summary>
		public static void Launch()
		{
			FirstSceneBuilder.Register();
			Application.LoadLevel(Definitions.FIRST_FRAME_SCENE);
		}

		/// <summary>Carries out one command line (blank lines and # comments do nothing); false on quit.</summary>
		public static bool Command(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return true;
			}
			Console.WriteLine("> " + line);
			return Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>Carries out one command; false on quit.</summary>
		static bool Run(string[] words)
		{
			Vector3 point;
			float x, y, z;
			switch (words[0].ToLowerInvariant())
			{
				case "frames":
					if (words.Length == 2 && TryNumber(words[1], out x)) Engine.RunFrames((int)x);
					else Console.WriteLine("usage: frames N");
					break;
				case "seconds":
					if (words.Length == 2 && TryNumber(words[1], out x)) Engine.RunSeconds(x);
					else Console.WriteLine("usage: seconds S");
					break;
				case "tap":
					if (TryScreenPoint(words, out point))
					{
						Press(point);
						Release(point);
					}
					break;
				case "press":
					if (TryScreenPoint(words, out point)) Press(point);
					break;
				case "move":
					if (TryScreenPoint(words, out point)) Move(point);
					break;
				case "release":
					if (words.Length == 1) Release(pointer);
					else if (TryScreenPoint(words, out point)) Release(point);
					break;
				case "key":
					KeyCode key;
					if (words.Length == 2 && Enum.TryParse(words[1], true, out key)) PressKey(key);
					else Console.WriteLine("usage: key KEYCODE");
					break;
				case "tilt":
					// Unity's Input.acceleration can only be read, since it comes from the device,
					// but here it takes the typed values.
					if (words.Length == 4 && TryNumber(words[1], out x) && TryNumber(words[2], out y) && TryNumber(words[3], out z))
						Input.acceleration = new Vector3(x, y, z);
					else Console.WriteLine("usage: tilt X Y Z");
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					Console.WriteLine(USAGE);
					break;
			}
			return true;
		}

		static bool TryNumber(string word, out float value)
		{
			return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>"X Y" as a screen point, else the rest of the line as the name of an object.</summary>
		static bool TryScreenPoint(string[] words, out Vector3 point)
		{
			point = Vector3.zero;
			float x, y;
			if (words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y))
			{
				point = new Vector3(x, y, 0f);
				return true;
			}
			if (words.Length < 2)
			{
				Console.WriteLine("usage: " + words[0] + " X Y | " + words[0] + " NAME");
				return false;
			}
			string name = string.Join(" ", words, 1, words.Length - 1);
			GameObject target = GameObject.Find(name);
			if (target == null)
			{
				Console.WriteLine("no active object named " + name);
				return false;
			}
			Vector3? onScreen = ScreenPosition(target);
			if (onScreen == null)
			{
				Console.WriteLine("no camera shows " + name);
				return false;
			}
			point = new Vector3(onScreen.Value.x, onScreen.Value.y, 0f);
			return true;
		}

		/// <summary>The object's centre (its renderer's bounds, else its position) through the camera that renders its layer.</summary>
		static Vector3? ScreenPosition(GameObject target)
		{
			Camera camera = Camera.FindCameraForLayer(target.layer);
			if (camera == null)
			{
				return null;
			}
			Renderer renderer = target.renderer;
			Vector3 world = renderer != null ? renderer.bounds.center : target.transform.position;
			return camera.WorldToScreenPoint(world);
		}

		static void Press(Vector3 point)
		{
			pointer = point;
			// Unity's Input.mousePosition and mouse button state can only be read. Here both are
			// written before the frame is run.
			Input.mousePosition = point;
			Input.SetMouseButton(0, true);
			Engine.RunFrame();
		}

		static void Move(Vector3 point)
		{
			pointer = point;
			Input.mousePosition = point;
			Engine.RunFrame();
		}

		static void Release(Vector3 point)
		{
			pointer = point;
			Input.mousePosition = point;
			Input.SetMouseButton(0, false);
			Engine.RunFrame();
		}

		static void PressKey(KeyCode key)
		{
			// Unity's Input has no way to set a key. Here the key is held for one frame and let go
			// for the next.
			Input.SetKey(key, true);
			Engine.RunFrame();
			Input.SetKey(key, false);
			Engine.RunFrame();
		}

		/// <summary>Prints the menu screen and every active object with an enabled renderer, with where it shows and its text.</summary>
		static void Show()
		{
			if (GameObject.FindGameObjectWithTag(Definitions.MENU_CONTROLLER_TAG) != null)
			{
				Console.WriteLine("screen: " + MenuManager.saveScreen);
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				PolarBowlerMenuScreen screen = go.GetComponent<PolarBowlerMenuScreen>();
				if (screen != null && go.activeInHierarchy)
				{
					Console.WriteLine("  screen object " + go.name + " (" + screen.GetType().Name + ")");
				}
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				Renderer renderer = go.renderer;
				if (!go.activeInHierarchy || renderer == null || !renderer.enabled)
				{
					continue;
				}
				string line = "  " + go.name;
				Vector3? onScreen = ScreenPosition(go);
				if (onScreen != null)
				{
					line += string.Format(CultureInfo.InvariantCulture, " at ({0:0}, {1:0})", onScreen.Value.x, onScreen.Value.y);
				}
				BELVONIAText text = go.GetComponent<BELVONIAText>();
				if (text != null)
				{
					line += " \"" + text.Text + "\"";
				}
				Console.WriteLine(line);
			}
		}
	}
}
