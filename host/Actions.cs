// The start: the user's actions (wait, tap, drag, key, type, load, pause, resume, gui, screen, prefs, quit), each as a person does it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Actions
{
    private readonly TextWriter m_Out;

    public Actions(TextWriter output)
    {
        m_Out = output;
    }

    // Carries out one action; false ends the run.
    public bool Do(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "wait":
                for (float t = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture); t > 0.001f && !EngineLoop.QuitRequested; t -= EngineLoop.FrameTime)
                {
                    EngineLoop.Step();
                }
                break;
            case "tap":
                Drag(arg, arg);
                break;
            case "drag":
                string[] paths = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(paths[0], paths[1], paths.Length > 2 ? float.Parse(paths[2], System.Globalization.CultureInfo.InvariantCulture) : 0f);
                break;
            case "key":
                InputDriver.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                EngineLoop.Step();
                break;
            case "type":
                KeyboardDriver.Type(arg);
                EngineLoop.Step();
                break;
            case "load":
                // A scene that nothing in the program loads (the mini game), opened as the editor's Play opens it.
                Application.LoadLevel(arg);
                EngineLoop.Step();
                break;
            case "pause":
            case "resume":
                // The phone going to the background and coming back: the player sends OnApplicationPause to every object.
                foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    t.gameObject.SendMessage("OnApplicationPause", verb == "pause", SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "gui":
                GUIDriver.Press(arg);
                EngineLoop.Step();
                break;
            case "screen":
                PrintScreen();
                break;
            case "prefs":
                PlayerPrefs.Save();
                foreach (string entry in File.ReadAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")))
                {
                    string[] parts = entry.Split(' ');
                    m_Out.WriteLine(Uri.UnescapeDataString(parts[1]) + " = " + Uri.UnescapeDataString(parts[2]));
                }
                break;
            case "quit":
                return false;
            default:
                m_Out.WriteLine("unknown action: " + line);
                break;
        }
        return true;
    }

    // Presses over the first object, holds the press still for hold seconds, moves to the second and releases there,
    // through the camera that shows each. A path may end in "@x,y": that far from the object in the world (a free spot
    // beside it, or another object of the same path, as the second field); a press there takes what is there.
    private void Drag(string fromPath, string toPath, float hold = 0f)
    {
        string[] fromAt = fromPath.Split('@');
        string[] at = toPath.Split('@');
        GameObject from = Find(fromAt[0]);
        GameObject to = Find(at[0]);
        if (from == null || to == null)
        {
            m_Out.WriteLine("no object " + (from == null ? fromPath : toPath));
            return;
        }
        Vector3 a = ScreenPoint(from, fromAt);
        Vector3 b = ScreenPoint(to, at);
        List<Collider> hidden = fromAt.Length > 1 ? new List<Collider>() : Uncover(from, a);
        InputDriver.SetMouse(a, true);
        EngineLoop.Step();
        for (float t = hold; t > 0.001f; t -= EngineLoop.FrameTime)
        {
            EngineLoop.Step();
        }
        if (a != b)
        {
            for (int i = 1; i <= 10; i++)
            {
                InputDriver.SetMouse(Vector3.Lerp(a, b, i / 10f), true);
                EngineLoop.Step();
            }
            hidden.AddRange(Uncover(to, b, from));
        }
        InputDriver.SetMouse(b, false);
        EngineLoop.Step();
        foreach (Collider c in hidden)
        {
            c.enabled = true;
        }
    }

    // Nothing is laid out on the screen here, so colliders that overlap the target in front of it are set aside for the tap;
    // those of the dragged object stay, as it is what reaches the target.
    private static List<Collider> Uncover(GameObject target, Vector3 screen, GameObject dragged = null)
    {
        var hidden = new List<Collider>();
        Camera cam = CameraFor(target);
        if (cam == null)
        {
            return hidden;
        }
        RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screen));
        float depth = hits.Where(h => h.transform.IsChildOf(target.transform)).Select(h => h.distance).DefaultIfEmpty(float.MaxValue).Min();
        // Those at the target's own depth too: a ray cannot tell them apart.
        foreach (RaycastHit hit in hits.Where(h => h.distance <= depth && !h.transform.IsChildOf(target.transform) && (dragged == null || !h.transform.IsChildOf(dragged.transform))))
        {
            hit.collider.enabled = false;
            hidden.Add(hit.collider);
        }
        return hidden;
    }

    private static Camera CameraFor(GameObject go)
    {
        return UnityEngine.Object.FindObjectsOfType<Camera>()
            .Where(c => c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & (1 << go.layer)) != 0)
            .OrderByDescending(c => c.depth).FirstOrDefault();
    }

    private static Vector3 ScreenPoint(GameObject go, string[] at)
    {
        Camera cam = CameraFor(go);
        if (cam == null)
        {
            return Vector3.zero;
        }
        float[] d = at.Length > 1 ? at[1].Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : new float[2];
        return cam.WorldToScreenPoint(go.transform.position + new Vector3(d[0], d[1], 0f));
    }

    // Finds an object by its path. A button that a dialog switches on by name and that the scene lacks is added
    // under that dialog first, or made a button when the scene holds it only as a plain object.
    private static GameObject Find(string path)
    {
        // An object that an earlier one of the same name on its path hides from GameObject.Find (a second shop shelf).
        GameObject go = GameObject.Find(path) ?? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => PathOf(t) == path)
            .OrderBy(t => t.GetComponent<Collider>() is Collider c && c.enabled ? 0 : 1).Select(t => t.gameObject).FirstOrDefault();
        int slash = path.LastIndexOf('/');
        if (go != null && slash > 0 && !(go.GetComponent<Collider>() is Collider own && own.enabled))
        {
            // Of several objects at the same path, the one that can be touched.
            string name = go.name;
            go = GameObject.Find(path.Substring(0, slash)).transform.Cast<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Collider>() is Collider c && c.enabled) ?? go;
        }
        if (slash < 0 || (go != null && go.GetComponent<Collider>() != null))
        {
            return go;
        }
        GameObject parent = GameObject.Find(path.Substring(0, slash));
        if (parent == null || !parent.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("ButtonReleased") != null))
        {
            return go;
        }
        if (go == null)
        {
            string button = path.Substring(slash + 1);
            if (parent.GetComponentsInChildren<Transform>(true).Any(t => t.name == button))
            {
                // One that the scene holds anywhere under the dialog, hidden or at another path, can't be touched here.
                return null;
            }
            go = new GameObject(button);
            go.tag = "Button";
            go.layer = parent.layer;
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
        }
        go.AddComponent<BoxCollider>();
        if (go.GetComponent<ButtonManager>() == null)
        {
            go.AddComponent<ButtonManager>();
        }
        return go;
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // Prints the active objects, with their texts and sprites.
    private void PrintScreen()
    {
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
        {
            Print(root.transform, root.name);
        }
    }

    private void Print(Transform t, string path)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string info = "";
        TextMesh text = t.GetComponent<TextMesh>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            info += " text=\"" + text.text + "\"";
        }
        exSpriteFont font = t.GetComponent<exSpriteFont>();
        if (font != null && !string.IsNullOrEmpty(font.text))
        {
            info += " text=\"" + font.text + "\"";
        }
        exSprite sprite = t.GetComponent<exSprite>();
        if (sprite != null && sprite.atlas != null && sprite.atlas.name != "blank")
        {
            info += " sprite=" + sprite.atlas.name + "#" + sprite.index;
        }
        m_Out.WriteLine(path + info);
        foreach (Transform child in t)
        {
            Print(child, path + "/" + child.name);
        }
    }
}
