// Stands in for the player's hands and eyes: turns typed commands into touches, mouse presses, drags
// and keys for the game's scripts, runs the frames, and prints what the screen and the field show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    // The deploy list runs along the bottom of the screen, up to this height in pixels.
    const float DeployStripTop = 150f;
    // A moving finger covers at most this many pixels a frame.
    const float PixelsPerFrame = 8f;

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // Runs one command line; false for quit.
    public static bool Execute(string line)
    {
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return true;
        }
        try
        {
            switch (a[0])
            {
                case "click": Click(a[1]); break;
                case "toggle": Toggle(a[1]); break;
                case "slide": Slide(a[1], F(a[2])); break;
                case "drag": Drag(int.Parse(a[1]), F(a[2]), F(a[3])); break;
                case "tap": Tap(F(a[1]), F(a[2])); break;
                case "move": Move(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
                case "pinch": Pinch(a[1]); break;
                case "info": Info(int.Parse(a[1])); break;
                case "key": Key(a[1]); break;
                case "wait": EngineLoop.Run(F(a[1])); return true;
                case "show": Show(); return true;
                case "map": Map(); return true;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + a[0]); return true;
            }
        }
        catch (IndexOutOfRangeException)
        {
            Console.WriteLine("missing argument: " + line);
            return true;
        }
        catch (FormatException)
        {
            Console.WriteLine("bad number: " + line);
            return true;
        }
        catch (Exception e)
        {
            // What the game throws from an input handler is logged, as the engine logs it.
            Debug.LogError(e);
        }
        // A couple of frames so that what the command did shows.
        EngineLoop.Step();
        EngineLoop.Step();
        return true;
    }

    static float F(string s)
    {
        return float.Parse(s, Inv);
    }

    static PointerEventData Pointer(Vector2 pos)
    {
        return new PointerEventData(EventSystem.current) { position = pos };
    }

    static T Active<T>(string name) where T : Component
    {
        T found = null;
        foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (c.name == name && c.gameObject.activeInHierarchy)
            {
                found = c;
            }
        }
        if (found == null)
        {
            Console.WriteLine("nothing named " + name + " on the screen");
        }
        return found;
    }

    // A tap on a UI control: the press and release are over UI, the click comes with the release.
    static void TapUI(Action click)
    {
        EventSystem.current.PointerOverUI = true;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.PressMouse();
        EngineLoop.Step();
        Input.ReleaseMouse();
        click();
        EngineLoop.Step();
    }

    static void Click(string name)
    {
        Button b = Active<Button>(name);
        if (b != null)
        {
            TapUI(() => b.OnPointerClick(Pointer(Input.mousePosition)));
        }
    }

    static void Toggle(string name)
    {
        Toggle t = Active<Toggle>(name);
        if (t != null)
        {
            TapUI(() => t.OnPointerClick(Pointer(Input.mousePosition)));
        }
    }

    static void Slide(string name, float value)
    {
        Slider s = Active<Slider>(name);
        if (s != null)
        {
            TapUI(() => s.value = value);
        }
    }

    // Where a world point on the ground is on the screen, through the camera's own mapping.
    static bool ToScreen(float x, float z, out Vector3 screen)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
        screen = new Vector3(p.x, p.y, 0);
        if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
        {
            Console.WriteLine("(" + x.ToString(Inv) + ", " + z.ToString(Inv) + ") is not on the screen");
            return false;
        }
        return true;
    }

    static void Tap(float x, float z)
    {
        if (!ToScreen(x, z, out Vector3 p))
        {
            return;
        }
        EventSystem.current.PointerOverUI = false;
        Input.mousePosition = p;
        Input.PressMouse();
        EngineLoop.Step();
        Input.ReleaseMouse();
        EngineLoop.Step();
    }

    static int StepsBetween(Vector3 from, Vector3 to)
    {
        return Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, to) / PixelsPerFrame));
    }

    // Press on the field, slide to the second point a few pixels each frame, release.
    static void Move(float x1, float z1, float x2, float z2)
    {
        if (!ToScreen(x1, z1, out Vector3 p1) || !ToScreen(x2, z2, out Vector3 p2))
        {
            return;
        }
        EventSystem.current.PointerOverUI = false;
        Input.mousePosition = p1;
        Input.PressMouse();
        EngineLoop.Step();
        int steps = StepsBetween(p1, p2);
        for (int i = 1; i <= steps; i++)
        {
            Input.mousePosition = Vector3.Lerp(p1, p2, (float)i / steps);
            EngineLoop.Step();
        }
        Input.ReleaseMouse();
        EngineLoop.Step();
    }

    // Two fingers around the middle of the screen closing (in) or spreading (out).
    static void Pinch(string how)
    {
        if (how != "in" && how != "out")
        {
            Console.WriteLine("pinch in or pinch out");
            return;
        }
        bool spread = how == "out";
        Vector2 mid = new Vector2(Screen.width / 2, Screen.height / 2);
        const int frames = 20;
        for (int i = 0; i <= frames + 1; i++)
        {
            float t = Math.Min(i, frames) / (float)frames;
            float half = spread ? 50 + 150 * t : 200 - 150 * t;
            TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(
                new Touch { fingerId = 0, position = mid - new Vector2(half, 0), phase = phase },
                new Touch { fingerId = 1, position = mid + new Vector2(half, 0), phase = phase });
            EngineLoop.Step();
        }
        Input.SetTouches();
    }

    static void Key(string key)
    {
        if (key != "esc")
        {
            Console.WriteLine("unknown key: " + key);
            return;
        }
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
    }

    static DeployListItem Entry(int id)
    {
        foreach (DeployListItem e in UnityEngine.Object.FindObjectsOfType<DeployListItem>())
        {
            if (e.UnitID == id && e.gameObject.activeInHierarchy)
            {
                return e;
            }
        }
        Console.WriteLine("no deploy list entry " + id + " on the screen");
        return null;
    }

    // Press the entry in the list, drag it out of the list to the world point a few pixels each frame
    // (the game's ray follows the finger), and let go there.
    static void Drag(int id, float x, float z)
    {
        DeployListItem entry = Entry(id);
        if (entry == null || !ToScreen(x, z, out Vector3 target))
        {
            return;
        }
        DeployItem item = entry.GetComponentInChildren<DeployItem>();
        int index = 0;
        foreach (DeployListItem e in UnityEngine.Object.FindObjectsOfType<DeployListItem>())
        {
            if (e == entry)
            {
                break;
            }
            if (e.transform.parent == entry.transform.parent)
            {
                index++;
            }
        }
        Vector3 start = new Vector3(70 + 110 * (index % 11), DeployStripTop / 2, 0);
        EventSystem.current.PointerOverUI = true;
        Input.mousePosition = start;
        Input.PressMouse();
        EngineLoop.Step();
        item.OnBeginDrag(Pointer(start));
        int steps = StepsBetween(start, target);
        for (int i = 0; i <= steps; i++)
        {
            Vector3 p = Vector3.Lerp(start, target, (float)i / steps);
            Input.mousePosition = p;
            EventSystem.current.PointerOverUI = p.y < DeployStripTop;
            item.OnDrag(Pointer(p));
            EngineLoop.Step();
        }
        Input.ReleaseMouse();
        item.OnEndDrag(Pointer(target));
        EngineLoop.Step();
    }

    // Press and hold the entry's info tip, read the dialog, let go.
    static void Info(int id)
    {
        DeployListItem entry = Entry(id);
        if (entry == null)
        {
            return;
        }
        UnitInfoTip tip = entry.GetComponentInChildren<UnitInfoTip>();
        EventSystem.current.PointerOverUI = true;
        Input.PressMouse();
        tip.OnPointerDown(Pointer(Input.mousePosition));
        EngineLoop.Run(0.2f);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (t.transform.parent.GetComponent<UnitInfoDialog>() != null)
            {
                PrintText(t);
            }
        }
        Input.ReleaseMouse();
        tip.OnPointerUp(Pointer(Input.mousePosition));
        EngineLoop.Step();
    }

    static DeployListItem EntryOf(Component c)
    {
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<DeployListItem>() != null)
            {
                return t.GetComponent<DeployListItem>();
            }
        }
        return null;
    }

    static string Label(Component c)
    {
        DeployListItem entry = EntryOf(c);
        return entry != null ? c.name + " [" + entry.UnitID + "]" : c.name;
    }

    static void PrintText(Text t)
    {
        Console.WriteLine(Label(t) + ": " + t.text.Replace("\n", "\\n"));
    }

    // The screen: every text shown, then the controls and the marks (images that are not controls).
    static void Show()
    {
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            PrintText(t);
        }
        StringBuilder controls = new StringBuilder("controls:");
        foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
        {
            controls.Append(' ').Append(s.name);
            if (s is Toggle toggle)
            {
                controls.Append(toggle.isOn ? "[on]" : "[off]");
            }
            if (s is Slider slider)
            {
                controls.Append('=').Append(slider.value.ToString("0.##", Inv));
            }
            if (!s.interactable)
            {
                controls.Append("(disabled)");
            }
        }
        Console.WriteLine(controls);
        StringBuilder marks = new StringBuilder("marks:");
        foreach (Image img in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (img.GetComponent<Selectable>() == null && EntryOf(img) == null)
            {
                marks.Append(' ').Append(img.name);
            }
        }
        Console.WriteLine(marks);
    }

    static string V(Vector3 v)
    {
        return "(" + v.x.ToString("0.00", Inv) + ", " + v.y.ToString("0.00", Inv) + ", " + v.z.ToString("0.00", Inv) + ")";
    }

    // The 3D view: the units on the field, the grid, the camera.
    static void Map()
    {
        List<int> taken = new List<int>();
        foreach (UnitBase u in UnityEngine.Object.FindObjectsOfType<UnitBase>())
        {
            string where = "";
            if (u is SoldierBase s && s.CurrentGrid != null)
            {
                where = " cell " + s.CurrentGrid.GridIndex;
            }
            if (u is MeleeSoldier w && w.IsOnWall)
            {
                where = " on a wall";
            }
            if (u is BuildingBase b && b.Grids != null && b.Grids.Count > 0)
            {
                List<string> ids = new List<string>();
                foreach (FieldGrid g in b.Grids)
                {
                    ids.Add(g.GridIndex.ToString());
                }
                where = " cells " + string.Join(",", ids);
            }
            Console.WriteLine("unit " + u.UnitID + " #" + u.InstanceID + " " + u.tag + " HP " + u.HP + "/" + u.MaxHP
                + " " + u.uStatus + " at " + V(u.transform.position) + where);
        }
        for (int i = 0; i < GameScene.Rows * GameScene.Cols; i++)
        {
            FieldGrid g = UIManager.Instance.GetGridByIndex(i);
            if (g.gStatus != GridStatus.Empty)
            {
                taken.Add(i);
            }
        }
        Console.WriteLine("grid: cell i is row i/" + GameScene.Cols + ", column i%" + GameScene.Cols
            + ", at x = 0.64*(column-row), z = " + GameScene.Cell0.z.ToString(Inv) + "-0.64*(column+row); taken: "
            + (taken.Count > 0 ? string.Join(",", taken) : "none"));
        Camera cam = Camera.main;
        Console.WriteLine("camera at " + V(cam.transform.position) + " fov " + cam.fieldOfView.ToString("0.0", Inv));
    }
}
