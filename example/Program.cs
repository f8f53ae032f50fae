/*
 * The host's part, played by a console program in Unity's place: registers the scenes, seeds
 * Random, loads the scene named on the command line, then reads commands from standard input and
 * drives frames and input until the input ends or "quit".
 *
 *   dotnet run --project example -- [SCENE] [--seed N]
 *   frames N | wait SECONDS | click NAME | click #ID | drag DX DY | pinch M | show [NAME|#ID] | quit
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CyneRen.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string sceneName = "App";
            int seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                {
                    seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                }
                else
                {
                    sceneName = args[i];
                }
            }

            Scenes.Register();
            UnityEngine.Random.InitState(seed);
            SceneManager.LoadScene(sceneName);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Execute(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: " + e.Message);
                }
            }
            return 0;
        }

        private static void Execute(string[] words)
        {
            string argument = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "frames":
                    Engine.Run(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    GameObject target = Find(argument);
                    if (target == null)
                    {
                        Console.WriteLine("No active object " + argument);
                    }
                    else
                    {
                        Engine.Click(target);
                    }
                    break;
                case "drag":
                    IT_Gesture.Drag(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                    break;
                case "pinch":
                    IT_Gesture.Pinch(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    GameObject shown = words.Length > 1 ? Find(argument) : null;
                    if (words.Length > 1 && shown == null)
                    {
                        Console.WriteLine("No active object " + argument);
                    }
                    else
                    {
                        Console.Write(Show(shown));
                    }
                    break;
                default:
                    Console.WriteLine("Unknown command " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// The first active object of that name, or the object with that id ("#12").
        /// </summary>
        public static GameObject Find(string nameOrId)
        {
            foreach (GameObject root in LoadedScenes().SelectMany(scene => scene.GetRootGameObjects()))
            {
                GameObject found = Find(root, nameOrId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(GameObject gameObject, string nameOrId)
        {
            if (!gameObject.activeInHierarchy)
            {
                return null;
            }
            if (gameObject.name == nameOrId || "#" + gameObject.GetInstanceID() == nameOrId)
            {
                return gameObject;
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                GameObject found = Find(gameObject.transform.GetChild(i).gameObject, nameOrId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Each loaded scene's name, then one line an active object, indented by depth; or only the
        /// given object and what lies under it.
        /// </summary>
        public static string Show(GameObject only = null)
        {
            var text = new StringBuilder();
            if (only != null)
            {
                Show(only, 0, text);
                return text.ToString();
            }
            foreach (Scene scene in LoadedScenes())
            {
                text.AppendLine("Scene " + scene.name);
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    Show(root, 1, text);
                }
            }
            return text.ToString();
        }

        private static void Show(GameObject gameObject, int depth, StringBuilder text)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).Append('#').Append(gameObject.GetInstanceID()).Append(' ').Append(gameObject.name)
                .Append(' ').Append(gameObject.transform.position);
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                if (component is Transform)
                {
                    continue;
                }
                text.Append(' ').Append(component.GetType().Name);
                if (component is Text label)
                {
                    text.Append("[\"").Append(label.text).Append("\"]");
                }
                else if (component is Image image)
                {
                    text.Append('[').Append(image.sprite != null ? image.sprite.name : "none");
                    if (image.type == Image.Type.Filled)
                    {
                        text.Append(" fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                    }
                    text.Append(']');
                }
                else if (component is Slider slider)
                {
                    text.Append('[').Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append('/').Append(slider.maxValue.ToString(CultureInfo.InvariantCulture)).Append(']');
                }
                else if (component is Button button)
                {
                    text.Append(button.interactable ? "[clickable]" : "[not clickable]");
                }
            }
            text.AppendLine();
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Show(gameObject.transform.GetChild(i).gameObject, depth + 1, text);
            }
        }

        private static Scene[] LoadedScenes()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToArray();
        }
    }
}
