/*
 * Plays the game through the scenes that Program.Layout builds and asserts what each scene does:
 * menu taps, throwing, firing, hits, breaks, game over with the best score, sound, shop, ads and
 * links. Each test begins with Load, which empties PlayerPrefs and leaves the chosen scene laid
 * out and started. Game time moves only inside Engine.Frame, reached through Program.Run, Tap and
 * Key at 0.02 s a frame. Scene objects, PlayerPrefs and console output are static and shared, so
 * the tests run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each part of the game through the scenes as example/ lays them out, from cleared PlayerPrefs.
public class GameTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    static GameObject Thrown => GameObject.Find("ThrownObject(Clone)");
    static GameObject[] Bullets => GameObject.FindGameObjectsWithTag("bullet");

    /// <summary>
    /// Run(1) carries out the queued load, and because a load happened, its extra frame runs Start
    /// on the new scripts.
    /// </summary>
    static void Load(string scene)
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(scene);
        Program.Run(1);
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Stops after 200 frames, 4 s of game time, even if done never holds; the asserts that follow
    /// then report the failure.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
            Program.Run(1);
    }

    [Fact]
    public void MenuStartsPlayOnATouchEndingInTheBottomQuarter()
    {
        Load("menu");
        // Screen.height is 1920, so the bottom quarter is y below 480: the touch at 500 leaves the
        // menu in place and the one at 400 loads main.
        Program.Tap(540, 500);
        Assert.Equal("menu", Scene);
        Program.Tap(540, 400);
        Assert.Equal("main", Scene);
    }

    [Fact]
    public void MainThrowsASpinningObjectAndCountsTheSprites()
    {
        Load("main");
        Assert.Equal("object1", Thrown.GetComponent<SpriteRenderer>().sprite.name);
        float y = Thrown.transform.position.y;
        Program.Run(5);
        Assert.True(Thrown.transform.position.y > y);
        Assert.True(Thrown.GetComponent<Rigidbody2D>().rotation > 0);

        // The destroy takes effect at the end of the next frame; with the old copy gone, Find
        // returns the copy that ThrowObjects makes.
        UnityEngine.Object.Destroy(Thrown);
        Program.Run(1);
        InstantiateObjects.instance.objectNumber = 89;
        InstantiateObjects.instance.ThrowObjects();
        Assert.Equal("object0", Thrown.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void EachPlayerFiresTheirOwnGunTowardTheObject()
    {
        Load("main");
        Program.Run(5);
        // With the target's collider off, the shot can't hit, so the bullet lives out its time: it
        // is still there 90 frames after the key and gone within 10 more, close to two seconds.
        Thrown.GetComponent<BoxCollider2D>().enabled = false;
        Program.Key(KeyCode.Space);
        Assert.True(Assert.Single(Bullets).GetComponent<Rigidbody2D>().velocity.x > 0);
        Program.Run(90);
        Assert.Single(Bullets);
        Program.Run(10);
        Assert.Empty(Bullets);

        Program.Key(KeyCode.Z);
        Assert.True(Assert.Single(Bullets).GetComponent<Rigidbody2D>().velocity.x < 0);
        // Run(100) outlasts the left-flying bullet, so Single sees only the one the tap fires.
        Program.Run(100);
        Program.Tap(100, 1000);
        Assert.True(Assert.Single(Bullets).GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void NoShotGoesOffSoonAfterABreak()
    {
        Load("main");
        Program.Run(50);
        // A hit costs 15, as the next test shows, so this single shot breaks the object; a shot
        // right after is refused, and one goes off 15 frames (0.3 s) later.
        InstantiateObjects.instance.health = 15;
        Program.Key(KeyCode.Space);
        RunUntil(() => Bullets.Length == 0);
        Program.Key(KeyCode.Space);
        Assert.Empty(Bullets);
        Program.Run(15);
        Program.Key(KeyCode.Space);
        Assert.Single(Bullets);
    }

    [Fact]
    public void AHitCostsHealthScoresAndMarksTheBullet()
    {
        Load("main");
        Program.Run(50);
        Program.Key(KeyCode.Space);
        RunUntil(() => InstantiateObjects.instance.health < 100);
        // One hit takes health from 100 to 85 and adds 25 to the score.
        Assert.Equal(85, InstantiateObjects.instance.health);
        Assert.Equal(25, GameManager.instance.score);
        GameObject bullet = Assert.Single(Bullets);
        Assert.Equal(Color.red, bullet.GetComponent<SpriteRenderer>().color);
        Assert.Equal("small_part", bullet.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1.5f, bullet.transform.localScale.x);

        Image bar = HealthBar.instance.content;
        float fill = bar.fillAmount;
        Program.Run(1);
        // Each frame the fill moves a quarter of the way toward 0.85, so from 1 it becomes 1 +
        // (0.85 - 1) / 4 = 0.9625; the last argument compares to 4 decimal places.
        Assert.Equal(fill + (0.85f - fill) / 4, bar.fillAmount, 4);
        Program.Run(7);
        Assert.Empty(Bullets);
    }

    [Fact]
    public void ABreakShattersTheObjectPaysACoinAndThrowsTheNext()
    {
        Load("main");
        Program.Run(50);
        // Zero health breaks the object within one frame: pieces appear, one coin is stored under
        // amountMoney, health returns to 100 and the next object, object2, rises.
        InstantiateObjects.instance.health = 0;
        Program.Run(1);
        GameObject[] pieces = GameObject.FindGameObjectsWithTag("piece");
        Assert.NotEmpty(pieces);
        Assert.Equal(1, PlayerPrefs.GetInt("amountMoney"));
        Assert.Equal(100, InstantiateObjects.instance.health);
        Assert.Equal("object2", Thrown.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Thrown.GetComponent<Rigidbody2D>().velocity.y > 0);
        // The array keeps the pieces found earlier; within 9 more frames each has lost its
        // PolygonCollider2D.
        Program.Run(9);
        Assert.All(pieces, piece => Assert.Null(piece.GetComponent<PolygonCollider2D>()));
    }

    [Fact]
    public void LandingEndsTheGameAndKeepsTheBest()
    {
        Load("main");
        GameManager.instance.score = 50;
        RunUntil(() => Scene == "GameOver");
        Assert.Equal("50", Text("score"));
        Assert.Equal("50", Text("best"));

        // Replay reloads without clearing PlayerPrefs, so the best of 50 survives the second
        // round, whose 25 is lower.
        GameManager.instance.Replay();
        Program.Run(1);
        GameManager.instance.score = 25;
        RunUntil(() => Scene == "GameOver");
        Assert.Equal("25", Text("score"));
        Assert.Equal("50", Text("best"));

        GameManager.instance.Replay();
        Program.Run(1);
        // GameOver resets the object number and the bar at once, while the scene changes only at
        // the end of the next frame.
        HealthBar.instance.content.fillAmount = 0.5f;
        GameManager.instance.GameOver();
        Assert.Equal(0, InstantiateObjects.instance.objectNumber);
        Assert.Equal(1, HealthBar.instance.content.fillAmount);
        Program.Run(1);
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void SoundFlipsTheMuteFlagTheIconAndTheSource()
    {
        Load("settings");
        // Fetched before Sound; the pref and the icon change at once, but the source's mute only
        // on the next frame.
        AudioSource source = GameManager.instance.GetComponent<AudioSource>();
        GameManager.instance.Sound();
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        Assert.False(GameManager.instance.sound.activeSelf);
        Program.Run(1);
        Assert.True(source.mute);
        GameManager.instance.Sound();
        Assert.Equal(0, PlayerPrefs.GetInt("mute"));
        Assert.True(GameManager.instance.sound.activeSelf);
        Program.Run(1);
        Assert.False(source.mute);
    }

    [Fact]
    public void ShopSellsGunsForCoinsAndMainShowsTheChosenOne()
    {
        Load("main");
        Assert.Equal("gun", GameObject.Find("gun_player_first").GetComponent<Image>().sprite.name);
        PlayerPrefs.SetInt("amountMoney", 2);
        PlayerPrefs.SetInt("gun2_looked", 1);
        GameManager.instance.Shop();
        Program.Run(1);
        Assert.Equal(3, PlayerPrefs.GetInt("gun3_lookedprice"));
        Assert.Null(GameObject.Find("gun2_looked"));

        ShopManager shop = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        // With 2 coins, gun3 at price 3 is refused and gun2, already set to 1, costs nothing; gun1
        // at price 1 then leaves 1 coin and its gun1_looked object is gone.
        shop.UnlookGun("gun3_looked");
        shop.UnlookGun("gun2_looked");
        Assert.Equal(2, PlayerPrefs.GetInt("amountMoney"));
        Assert.Equal(0, PlayerPrefs.GetInt("gun3_looked"));
        shop.UnlookGun("gun1_looked");
        Assert.Equal(1, PlayerPrefs.GetInt("amountMoney"));
        Assert.Null(GameObject.Find("gun1_looked"));

        shop.ChangeGun("gun1");
        GameManager.instance.Replay();
        Program.Run(1);
        Assert.Equal("gun1", GameObject.Find("gun_player_first").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AdsRunUntilNoAdsIsPaidFor()
    {
        StringWriter output = new StringWriter();
        // Captures console output so the test can read the ad and purchase lines that
        // ServicesManager prints.
        Console.SetOut(output);
        Load("shop");
        GameManager.instance.AddMoneyForAds();
        Assert.Contains("ad: ShowBannerAdmob", output.ToString());
        Assert.Contains("ad: ShowInterstitialUnityAds", output.ToString());
        Assert.Contains("ad: ShowRewardedVideoAdAdmob", output.ToString());

        GameManager.instance.NoAds();
        Assert.Contains("purchase noAds: unpaid", output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("noAds"));
        ServicesManager.instance.paid = true;
        GameManager.instance.NoAds();
        // paid lives on the shared static instance, so it is reset for the tests that follow.
        ServicesManager.instance.paid = false;
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));

        output.GetStringBuilder().Clear();
        // Shop reloads without clearing PlayerPrefs, so noAds stays 1 and no ad line is printed.
        GameManager.instance.Shop();
        Program.Run(1);
        GameManager.instance.AddMoneyForAds();
        Assert.DoesNotContain("ad:", output.ToString());
    }

    [Fact]
    public void LinksOpenTheirUrlsAndButtonsLoadTheirScenes()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Load("menu");
        GameManager.instance.Facebook();
        GameManager.instance.Instagram();
        Assert.Contains("OpenURL " + GameManager.instance.facebook, output.ToString());
        Assert.Contains("OpenURL " + GameManager.instance.instagram, output.ToString());

        foreach ((Action button, string scene) in new (Action, string)[] { (GameManager.instance.Replay, "main"), (GameManager.instance.Back, "menu"), (GameManager.instance.Shop, "shop"), (GameManager.instance.Settings, "settings") })
        {
            // Each button only queues a load; Run(1) carries it out so the active scene can be
            // checked.
            button();
            Program.Run(1);
            Assert.Equal(scene, Scene);
        }
    }
}
