/*
 * Runs the game from the console. It registers the levels, loads Menu, then reads one command per
 * line, resolves it by reflection to a static member or to a member of a component on a live
 * object, calls it, steps frames until idle, and prints any result and a text dump of the screen.
 * Tap uses FindType and Component to pick the target, and Convert both turns the words into typed
 * values and decides which overload fits. PrintScreen, Visible and Path walk the scene's
 * components to list the UI. A failing command is printed and the loop goes on until input ends or
 * the game asks to quit, and player prefs are saved in both cases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the game's scripts: loads "Menu", then takes the player's taps from
/// standard input, one a line, as "Type.Member [args]", and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // UTF-8 output lets localized text print without being mangled.
        Console.OutputEncoding = Encoding.UTF8;
        Levels.Register();
        Application.LoadLevel("Menu");
        // Lets the Menu load and its start-up frames finish before the first screen dump.
        Levels.RunUntilIdle();
        PrintScreen();
        string line;
        // quitRequested is checked before reading, so a quit caused by the last command ends the
        // loop without waiting for more input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == string.Empty)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                // Words are split on spaces, so no single argument can hold a space; e.g.
                // "MessageBox.BtnOk" calls the static BtnOk with no arguments.
                object result = Tap(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
                // Frames run after every command, so loads and tweens it started are done before
                // the screen prints.
                Levels.RunUntilIdle();
                if (result != null)
                {
                    Console.WriteLine("= " + Format(result));
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown inside the invoked member in
                // TargetInvocationException; unwrapping it prints the game's own exception type
                // and message.
                if (e is TargetInvocationException)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
            }
            PrintScreen();
        }
        PlayerPrefs.Save();
        if (Application.quitRequested)
        {
            Console.WriteLine("The game quit.");
        }
    }

    /// <summary>
    /// Calls a method, or gets or sets a property or field, of a static class or of a scene
    /// object's component. For a component, a first argument naming an active GameObject that
    /// holds one picks it; otherwise the first active one is used.
    /// </summary>
    private static object Tap(string[] words)
    {
        // Splits at the last dot, so "A.B.C" means type "A.B" and member "C"; a word with no dot
        // gives -1, Substring throws, and Main prints the error.
        int dot = words[0].LastIndexOf('.');
        Type type = FindType(words[0].Substring(0, dot));
        string member = words[0].Substring(dot + 1);
        List<string> args = new List<string>(words);
        args.RemoveAt(0);
        object target = null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // E.g. "UISlider.value MusicSlider 0.5": MusicSlider names an active object holding a
            // UISlider, so that slider becomes the target and only "0.5" is left as an argument.
            GameObject named = args.Count > 0 ? GameObject.Find(args[0]) : null;
            // When the first word names no object, or an object without this component, the word
            // stays an argument and the first active component of the type found is used instead.
            target = named != null ? Component(named, type) : null;
            if (target != null)
            {
                args.RemoveAt(0);
            }
            else
            {
                target = UnityEngine.Object.FindObjectOfType(type);
            }
        }
        // Instance members are searched only when a target exists; for a static class, or a
        // component type with no live instance, only public static members qualify.
        BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (target != null ? BindingFlags.Instance : 0);
        foreach (MethodInfo m in type.GetMethods(flags))
        {
            // The first method of this name, in the order GetMethods returns, whose parameters
            // take all the words wins; a same-named method whose conversion fails is skipped.
            object[] values = m.Name == member ? Convert(args, ParameterTypes(m)) : null;
            if (values != null)
            {
                return m.Invoke(m.IsStatic ? null : target, values);
            }
        }
        // With no fitting method, a property or field of the name is tried; if both exist, the
        // property is used.
        PropertyInfo p = type.GetProperty(member, flags);
        FieldInfo f = type.GetField(member, flags);
        if (p == null && f == null)
        {
            throw new MissingMemberException(type.Name + " has no " + member + " for these arguments");
        }
        Type valueType = p != null ? p.PropertyType : f.FieldType;
        if (args.Count > 0)
        {
            // A set must use up every remaining word for the one value type, so "0.5 1" for a
            // float fails with FormatException.
            object[] value = Convert(args, valueType);
            if (value == null)
            {
                throw new FormatException(string.Join(" ", args) + " is no " + valueType.Name);
            }
            if (p != null)
            {
                p.SetValue(target, value[0]);
            }
            else
            {
                f.SetValue(target, value[0]);
            }
        }
        // The member is read back after any set, so a set echoes the value it now holds.
        return p != null ? p.GetValue(target) : f.GetValue(target);
    }

    private static Type FindType(string name)
    {
        // Searches the game's assembly first, then UnityEngine's, and returns the first type whose
        // full or short name matches, so a short name shared by two types resolves to the first
        // one found.
        foreach (Assembly a in new Assembly[] { typeof(MainManager).Assembly, typeof(GameObject).Assembly })
        {
            foreach (Type t in a.GetTypes())
            {
                if (t.FullName == name || t.Name == name)
                {
                    return t;
                }
            }
        }
        throw new TypeLoadException("No type " + name);
    }

    private static Component Component(GameObject go, Type type)
    {
        // Scans the active components of the type for one on this object, and returns null when
        // the object holds none.
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(type))
        {
            if (c.gameObject == go)
            {
                return c;
            }
        }
        return null;
    }

    private static Type[] ParameterTypes(MethodInfo m)
    {
        ParameterInfo[] parameters = m.GetParameters();
        Type[] types = new Type[parameters.Length];
        for (int i = 0; i < types.Length; i++)
        {
            types[i] = parameters[i].ParameterType;
        }
        return types;
    }

    /// <summary>
    /// Reads the words as values of the given types: numbers, true or false, enum names, text, the
    /// name of an active GameObject, or two or three numbers for a vector. Null when they do not fit.
    /// </summary>
    private static object[] Convert(List<string> args, params Type[] types)
    {
        object[] values = new object[types.Length];
        int next = 0;
        for (int i = 0; i < types.Length; i++)
        {
            Type t = types[i];
            // A Vector3 takes three words, a Vector2 two, every other type one; e.g. types
            // (Vector3, bool) with "1 2 3 true" give (1,2,3) and true, using all four words.
            int count = t == typeof(Vector3) ? 3 : (t == typeof(Vector2) ? 2 : 1);
            if (next + count > args.Count)
            {
                return null;
            }
            try
            {
                if (count > 1)
                {
                    float x = float.Parse(args[next], CultureInfo.InvariantCulture);
                    float y = float.Parse(args[next + 1], CultureInfo.InvariantCulture);
                    values[i] = count == 3 ? (object)new Vector3(x, y, float.Parse(args[next + 2], CultureInfo.InvariantCulture)) : new Vector2(x, y);
                }
                else if (t == typeof(GameObject))
                {
                    // An unknown or inactive name gives null here rather than failing the match.
                    values[i] = GameObject.Find(args[next]);
                }
                else if (t.IsEnum)
                {
                    // An enum name must match a member name exactly, including its case.
                    values[i] = Enum.Parse(t, args[next]);
                }
                else
                {
                    // Text, numbers and true or false go through ChangeType with the invariant
                    // culture; a number too large for its type raises OverflowException, which is
                    // not caught here and reaches Main.
                    values[i] = System.Convert.ChangeType(args[next], t, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException)
            {
                // A failed parse returns null, so Tap moves on to the next method or to a property
                // or field.
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            next += count;
        }
        // Words left over also reject the match, so an overload with fewer parameters than words
        // never fits.
        return next == args.Count ? values : null;
    }

    private static string Format(object value)
    {
        if (value is float)
        {
            // Up to three decimals with a dot: 0.33333 prints "0.333" and 2 prints "2".
            return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
        }
        if (value is Array)
        {
            // Arrays print their items, each formatted the same way, joined by commas; a null
            // value prints as empty text.
            List<string> items = new List<string>();
            foreach (object item in (Array)value)
            {
                items.Add(Format(item));
            }
            return string.Join(", ", items);
        }
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The level, each label, sprite, toggle, slider, panel and animator whose object is active (marked
    /// hidden when a parent hides it), the music, the owned
    /// weapons' ammo, the pending notifications and an open message.
    /// </summary>
    private static void PrintScreen()
    {
        Console.WriteLine("level: " + Application.loadedLevelName);
        // FindObjectsOfTypeAll also returns inactive objects, so the activeSelf test below drops
        // those, and Visible marks the ones hidden by a parent.
        foreach (Component c in Resources.FindObjectsOfTypeAll(typeof(Component)))
        {
            string shown = null;
            if (c is UILabel)
            {
                shown = "label " + Path(c.transform) + ": " + ((UILabel)c).text;
            }
            else if (c is UISprite)
            {
                UISprite sprite = (UISprite)c;
                // A horizontally flipped sprite is marked, which shows, for instance, mirrored
                // left-hand buttons.
                shown = "sprite " + Path(c.transform) + ": " + sprite.spriteName + (sprite.flip == UIBasicSprite.Flip.Horizontally ? " (flipped)" : string.Empty);
            }
            else if (c is UIToggle)
            {
                shown = "toggle " + Path(c.transform) + ": " + (((UIToggle)c).value ? "on" : "off");
            }
            else if (c is UISlider)
            {
                shown = "slider " + Path(c.transform) + ": " + Format(((UISlider)c).value);
            }
            else if (c is UIPanel)
            {
                UIPanel panel = (UIPanel)c;
                // The offset is the clip offset's x only, enough to see a horizontal list scroll.
                shown = "panel " + Path(c.transform) + ": alpha " + Format(panel.alpha) + ", offset " + Format(panel.clipOffset.x);
            }
            else if (c is Animator)
            {
                shown = "animator " + Path(c.transform) + ": " + (((Animator)c).state == null ? "-" : ((Animator)c).state);
            }
            if (shown != null && c.gameObject.activeSelf)
            {
                Console.WriteLine("  " + shown + (Visible(c.transform) ? string.Empty : " (hidden)"));
            }
        }
        // The music line appears only once a SoundManager exists.
        if (SoundManager.ins != null)
        {
            AudioSource music = SoundManager.ins.music;
            Console.WriteLine("music: " + (music.isPlaying ? "playing" : "stopped") + " at " + Format(music.volume));
        }
        List<string> ammo = new List<string>();
        foreach (WeaponClass w in Weapons.weapons)
        {
            // Only available weapons are listed, as name, then ammo over the current ammo limit's
            // value.
            if (w.available)
            {
                ammo.Add(w.weaponName + " " + w.ammo + "/" + w.currentAmmoLimit.value);
            }
        }
        Console.WriteLine("ammo: " + string.Join(", ", ammo));
        List<string> pushes = new List<string>();
        foreach (KeyValuePair<int, GarnodorTools.Notification.Scheduled> n in GarnodorTools.Notification.pending)
        {
            pushes.Add(n.Value.tag + " in " + n.Value.delay + " s");
        }
        Console.WriteLine("notifications: " + string.Join(", ", pushes));
        // The message line appears only while MessageBox.visible is true; its buttons are pressed
        // as the commands MessageBox.BtnOk and MessageBox.BtnCancel.
        if (MessageBox.visible)
        {
            Console.WriteLine("message (" + MessageBox.type + "): " + MessageBox.text);
        }
    }

    /// <summary>
    /// Hidden under an inactive object, or under a panel faded out to alpha 0 as NGUI draws it.
    /// </summary>
    private static bool Visible(Transform t)
    {
        // Walks from the object itself up to the root; each object must be active and any UIPanel
        // on it must have alpha above 0, e.g. a label under BlackScreen at alpha 0 is hidden
        // although it is active.
        for (; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (!t.gameObject.activeSelf || (panel != null && panel.alpha <= 0f))
            {
                return false;
            }
        }
        return true;
    }

    private static string Path(Transform t)
    {
        // Joins names from the root down, e.g. "Settings/General/MusicSlider".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
