// Does the engine's part: lays out each scene the scripts load and runs frames on typed commands.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "usage: tap X Y | key space | key z | click NAME [ARG] | wait SECONDS";

    /// <summary>
    /// Runs before Program is first used, so tests that call Run, Tap or Key without Main still get
    /// the 1080 by 1920 screen and the layout hook that Engine.Frame calls on each load.
    /// </summary>
    static Program()
    {
        Screen.width = 1080;
        Screen.height = 1920;
        SceneManager.layout = Layout;
    }

    public static void Main()
    {
        SceneManager.LoadScene("menu");
        // LoadScene only records the name; this frame's end clears the scene and calls Layout, and
        // since a load happened, Run adds a frame that starts the new scripts.
        Run(1);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, so a blank line gives no words, the verb becomes empty and
            // Usage is printed.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Console.WriteLine(Command(words) ? Status() : Usage);
            }
            catch (FormatException)
            {
                // float.Parse throws FormatException on a word that is not a number, as in tap a
                // b; Usage is printed and the loop reads on.
                Console.WriteLine(Usage);
            }
        }
    }

    static bool Command(string[] words)
    {
        string verb = words.Length > 0 ? words[0] : "";
        // Each verb needs its exact word count, or the final else returns false. Wait turns
        // seconds into frames of 0.02 s: wait 1 runs 50 frames, wait 0.3 runs 15, and a negative
        // time runs none.
        if (verb == "tap" && words.Length == 3)
            Tap(float.Parse(words[1]), float.Parse(words[2]));
        else if (verb == "key" && words.Length == 2 && (words[1] == "space" || words[1] == "z"))
            Key(words[1] == "z" ? KeyCode.Z : KeyCode.Space);
        else if (verb == "wait" && words.Length == 2)
            Run((int)Math.Round(float.Parse(words[1]) / Time.deltaTime));
        else if (verb == "click" && (words.Length == 2 || words.Length == 3))
        {
            // Takes the first active script in scene order whose class itself declares a public
            // instance method of that name with as many parameters as words follow it: click
            // Replay needs none, click UnlookGun gun1_looked needs one, and the words go in as
            // strings.
            MonoBehaviour script = GameObject.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(s =>
                s.GetType().GetMethod(words[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)?.GetParameters().Length == words.Length - 2);
            if (script == null)
                return false;
            Engine.Call(script, words[1], words.Skip(2).ToArray());
            // One frame lets a LoadScene made by the call take effect, and Run's extra frame
            // starts the new scene before Status reads it.
            Run(1);
        }
        else
            return false;
        return true;
    }

    // Runs frames; where the last one loaded a scene, one more starts its scripts.
    public static void Run(int frames)
    {
        // Only the last frame's answer is kept, because a load in an earlier frame is already
        // followed by a frame that ran Start there.
        bool loaded = false;
        for (int i = 0; i < frames; i++)
            loaded = Engine.Frame();
        if (loaded)
            Engine.Frame();
    }

    public static void Tap(float x, float y)
    {
        // Each phase lasts one frame, since Engine.Frame empties Input.touches at its end; the
        // release goes through Run so that a scene it loads is laid out and started.
        Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
        Engine.Frame();
        Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended } };
        Run(1);
    }

    public static void Key(KeyCode key)
    {
        // As with Tap, Frame resets keyDown and keyUp to None after each frame, so the press and
        // the release are each seen once.
        Input.keyDown = key;
        Engine.Frame();
        Input.keyUp = key;
        Run(1);
    }

    static string Status()
    {
        // Money exists in every layout, score in main and GameOver, and best only in GameOver, so
        // the line lists just the texts that this scene has.
        string status = "scene=" + SceneManager.GetActiveScene().name + " sound=" + (GameManager.instance.sound.activeSelf ? "on" : "off");
        foreach (string name in new[] { "score", "money", "best" })
            if (GameObject.Find(name) != null)
                status += " " + name + "=" + GameObject.Find(name).GetComponent<Text>().text;
        if (SceneManager.GetActiveScene().name == "main")
        {
            // Instantiate names a copy after its prefab plus (Clone); the prefab itself stays out
            // of the scene, so only a thrown copy is found, and - stands for none.
            GameObject thrown = GameObject.Find("ThrownObject(Clone)");
            // The fill prints with two decimals, 1 as 1.00 and 0.5 as 0.50; the bullets and pieces
            // counts see only active tagged objects, so the bullet prefab and pieces still waiting
            // inactive are left out.
            status += " health=" + HealthBar.instance.content.fillAmount.ToString("0.00")
                + " object=" + (thrown == null ? "-" : thrown.GetComponent<SpriteRenderer>().sprite.name)
                + " bullets=" + GameObject.FindGameObjectsWithTag("bullet").Length
                + " pieces=" + GameObject.FindGameObjectsWithTag("piece").Length
                + " gun=" + GameObject.Find("gun_player_first").GetComponent<Image>().sprite.name;
        }
        return status;
    }

    // Each scene with just what its scripts look up or use.
    static void Layout(string scene)
    {
        // Engine.Frame calls this after emptying the scene, so each load builds everything anew,
        // GameManager included; only state kept outside scene objects, such as PlayerPrefs,
        // carries across.
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.sound = new GameObject("sound");
        manager.shotGun = new AudioClip();
        manager.destrunction = new AudioClip();
        manager.click = new AudioClip();
        manager.facebook = "https://www.facebook.com/";
        manager.instagram = "https://www.instagram.com/";
        if (scene == "main" || scene == "GameOver")
            manager.scoreText = Text("score");
        manager.amoutMoney = Text("money");
        if (scene == "GameOver")
            manager.bestScoreText = Text("best");

        if (scene == "main")
        {
            // A prefab kept out of the scene: Find, the tag searches and the frame loop skip it,
            // and InstantiateObjects works from copies.
            GameObject thrown = new GameObject("ThrownObject", false);
            thrown.AddComponent<Clone>();
            InstantiateObjects thrower = Place("thrower", 0, -4).AddComponent<InstantiateObjects>();
            thrower.prefab = thrown;
            thrower.thrust = 540;
            ExplosionForce explosion = new GameObject("ExplodeForce").AddComponent<ExplosionForce>();
            explosion.force = 250;
            explosion.radius = 5;
            // The bullet prefab also stays out of the scene; its Rigidbody2D lets fired copies
            // fall and collide, because Engine tests only pairs with a body, and Instantiate
            // copies the bullet tag to them.
            GameObject bullet = new GameObject("bullet", false) { tag = "bullet" };
            bullet.AddComponent<SpriteRenderer>();
            bullet.AddComponent<Rigidbody2D>();
            bullet.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
            Gun("gun_player_first", -2, bullet);
            Gun("gun_player_second", 2, bullet);
            new GameObject("fireAnim_first").AddComponent<Animator>();
            new GameObject("fireAnim_second").AddComponent<Animator>();
            GameObject bar = new GameObject("HealthBar");
            bar.AddComponent<Image>();
            bar.AddComponent<HealthBar>();
            // With a collider but no Rigidbody2D, the border stays still and only meets bodies;
            // its 20 by 1 box spans x from -10 to 10 and y from -7.5 to -6.5.
            GameObject border = Place("border", 0, -7);
            border.tag = "border";
            border.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
        }
        if (scene == "shop")
        {
            ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
            string[] guns = { "gun1", "gun2", "gun3" };
            // The three arrays are parallel by index: gun1 goes with gun1_looked and price 1, gun3
            // with gun3_looked and price 3.
            shop.unlookedBottles = guns.Select(name => new GameObject(name)).ToArray();
            shop.lookedBottles = guns.Select(name => new GameObject(name + "_looked")).ToArray();
            shop.prices = new[] { 1, 2, 3 };
        }
    }

    static Text Text(string name) => new GameObject(name).AddComponent<Text>();

    static GameObject Place(string name, float x, float y)
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector3(x, y);
        return placed;
    }

    static void Gun(string name, float x, GameObject bullet)
    {
        GameObject gun = Place(name, x, -4);
        gun.AddComponent<Animation>();
        gun.AddComponent<Image>();
        gun.AddComponent<LoadGun>();
        Guns guns = gun.AddComponent<Guns>();
        guns.bulletPrefab = bullet;
        // The muzzle is a plain marker 0.5 above its gun at the same x; only its transform is
        // handed on.
        guns.bulletPosition = Place(name + "_muzzle", x, -3.5f).transform;
        guns.bulletSpeed = 20;
    }
}
