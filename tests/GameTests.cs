/*
 * Plays each job through the scene that GameScene.Build assembles, driving it only with typed
 * commands and then reading the scene's objects, texts and sounds. Input, Time and Application
 * hold static state, so the tests run one after another rather than in parallel, and each test
 * gets its own GameTests instance and a freshly built scene. Do sends commands, and WaitUntil and
 * WaitUntilTime advance game time in steps of 0.02 seconds until a condition holds. Spawn, Enemies
 * and Triggers let a test add enemies and count them or the animation triggers fired.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played through the scene that the start builds, with the start's typed commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this initializer builds a fresh scene per
    /// test; a test may assign another to start over.
    /// </summary>
    GameScene scene = GameScene.Build();

    /// <summary>
    /// Execute returns null when a command succeeds, so any other result fails the test at that
    /// command.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Null(scene.Execute(command));
        }
    }

    /// <summary>
    /// Gives up after 10000 steps, which is 200 seconds of game time, so a condition that never
    /// comes true fails instead of looping forever.
    /// </summary>
    void WaitUntil(Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 10000, "never happened");
            Do("wait 0.02");
        }
    }

    void WaitUntilTime(float seconds)
    {
        WaitUntil(() => Time.time >= seconds);
    }

    GameObject Spawn(float x, float y)
    {
        return UnityEngine.Object.Instantiate(scene.EnemyPrefab, new Vector2(x, y), Quaternion.identity);
    }

    Vector3 PlayerPosition => scene.Player.transform.position;
    int Enemies => UnityEngine.Object.FindObjectsOfType<EnemyController2>().Length;
    /// <summary>
    /// Counts the names recorded by Animator.SetTrigger, repeats included, so it shows how many
    /// times a trigger fired and not just whether it did.
    /// </summary>
    int Triggers(GameObject gameObject, string name) => gameObject.GetComponent<Animator>().triggers.Count(t => t == name);

    [Fact]
    public void WalkingMovesAtSpeedAndFacesThePointer()
    {
        // One second with the axis held ends at x = 5, which is a walking speed of 5 units per
        // second.
        Do("move 1 0", "wait 1", "move 0 0", "wait 0.1");
        Assert.Equal(5f, PlayerPosition.x, 0.01f);
        Assert.Equal(0f, PlayerPosition.y);
        Assert.False(scene.Player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(scene.AttackPoint.transform.position.x > PlayerPosition.x);

        // After the pointer moves, the sprite flips, the attack point moves to one unit on the
        // player's left, and the weapon's local +x axis points toward -x.
        Do("mouse 900 540", "wait 0.04");
        Assert.True(scene.Player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(PlayerPosition.x - 1, scene.AttackPoint.transform.position.x, 0.001f);
        Assert.Equal(-1f, (scene.Weapon.transform.rotation * new Vector3(1, 0, 0)).x, 0.001f);
    }

    [Fact]
    public void ClickAttackHitsEnemiesAtTheAttackRate()
    {
        // F2 puts the player at (100, 0), as the teleport test checks, so an enemy at x = 101 is
        // one unit away.
        Do("key F2");
        GameObject enemy = Spawn(101, 0);
        Do("wait 0.04", "click");
        Assert.Equal(20, enemy.GetComponent<EnemyController2>().GetHealth());
        Assert.Contains("20", scene.PopUps());
        Assert.Contains("Slash", scene.Sounds);

        // A click 0.2 seconds after a hit lands nothing, and one 0.5 seconds after it hits, so the
        // attack interval lies between these two waits.
        Do("wait 0.2", "click");
        Assert.Equal(20, enemy.GetComponent<EnemyController2>().GetHealth());

        Do("wait 0.3", "click");
        Assert.Equal(0, enemy.GetComponent<EnemyController2>().GetHealth());
        Assert.Contains("EnemyDead", scene.Sounds);
        // The dead enemy is still there 0.46 seconds after its death and gone by 0.52.
        Do("wait 0.46");
        Assert.Equal(1, Enemies);
        Do("wait 0.06");
        Assert.Equal(0, Enemies);
    }

    [Fact]
    public void AutoAttackStrikesWithoutClicksAndIgnoresThem()
    {
        Do("key F1");
        Assert.True(scene.AutoAttack.isOn);
        Assert.Equal("20", scene.CoinText.text);
        // The coins reach 80, three hits of 20 past the first 20, over 80 clicks with no wait, so
        // the clicks add no hits of their own while auto attack is on.
        for (int frame = 0; frame < 80; frame++)
        {
            Do("click");
        }
        Assert.Equal("80", scene.CoinText.text);

        // With auto attack off, the single click after the wait adds one 20-coin hit, which gives
        // 100.
        Do("button autoattack", "wait 2", "click");
        Assert.False(scene.AutoAttack.isOn);
        Assert.Equal("100", scene.CoinText.text);
    }

    [Fact]
    public void TeleportSwapsAreaAndConfinerShape()
    {
        Do("key F2");
        Assert.Equal(new Vector2(100, 0), (Vector2)PlayerPosition);
        Assert.Equal("ArenaColider", scene.Confiner.m_BoundingShape2D.gameObject.name);
        Do("key F3");
        Assert.Equal(new Vector2(0, 0), (Vector2)PlayerPosition);
        Assert.Equal("RoomColider", scene.Confiner.m_BoundingShape2D.gameObject.name);
    }

    [Fact]
    public void HittingTheDummyPaysTheDamageInCoins()
    {
        Do("click");
        Assert.Equal("20", scene.CoinText.text);
        Assert.Equal(new[] { "20" }, scene.PopUps());
        Assert.Equal(1, Triggers(scene.Dummy, "Hurt"));
    }

    [Fact]
    public void KeyAndButtonToggleTheSameShop()
    {
        Do("key P");
        Assert.True(scene.Shop.activeSelf);
        Do("button shop");
        Assert.False(scene.Shop.activeSelf);
        Do("button shop");
        Assert.True(scene.Shop.activeSelf);
        Do("key P");
        Assert.False(scene.Shop.activeSelf);
    }

    [Fact]
    public void UpgradesCostCoinsAndRaiseThePrice()
    {
        Do("button shop");
        // Five hits of 20 give the 100 coins the health upgrade takes, leaving 0.
        for (int hit = 0; hit < 5; hit++)
        {
            Do("click", "wait 0.5");
        }
        Do("button hpup");
        Assert.Equal(110, scene.PlayerController.GetHealth());
        Assert.Equal("110 / 110", scene.HpText.text);
        Assert.Equal("0", scene.CoinText.text);

        // With 0 coins the attack upgrade changes nothing: damage stays 20.
        Do("button atkup");
        Assert.Equal(20, scene.PlayerController.GetDamage());
        Assert.Equal("0", scene.CoinText.text);
        for (int hit = 0; hit < 8; hit++)
        {
            Do("click", "wait 0.5");
        }
        // Eight hits of 20 give 160 coins and 10 remain, so this purchase takes 150, and the hover
        // then shows the next price of 200.
        Do("button atkup", "hover atkup");
        Assert.Equal(30, scene.PlayerController.GetDamage());
        Assert.Equal("10", scene.CoinText.text);
        Assert.Equal("Cost: 200 gold", scene.CostText.text);
    }

    [Fact]
    public void HoverShowsCostAndAmountAndLeavingClearsThem()
    {
        Do("button shop", "hover atkup");
        Assert.Equal("Cost: 100 gold", scene.CostText.text);
        Assert.Equal("Increase Attack by 10", scene.Description.text);
        Do("leave atkup", "hover hpup");
        Assert.Equal("Increase Health by 10", scene.Description.text);
        Do("leave hpup");
        Assert.Equal("", scene.CostText.text);
        Assert.Equal("", scene.Description.text);
    }

    [Fact]
    public void WavesCountDownAndGrowByOneEnemyASecondApart()
    {
        Assert.Equal("Wave 1 start in: 9", scene.WaveText.text);
        // A wave begins about ten seconds after the countdown shows 9, and the text then counts
        // down to the next wave.
        WaitUntilTime(10.1f);
        Assert.Equal(1, Enemies);
        Assert.Equal("Wave 2 start in: 9", scene.WaveText.text);
        WaitUntilTime(20.1f);
        Assert.Equal(2, Enemies);
        WaitUntilTime(21.1f);
        Assert.Equal(3, Enemies);
        WaitUntilTime(30.1f);
        Assert.Equal("Wave has Ended!! You has been cleared this game!!!", scene.WaveText.text);
        // The tower, restored at wave 3, still stands when the damage since wave 2 passes its 150.
        WaitUntilTime(35f);
        Assert.False(scene.GameOverUI.activeSelf);
    }

    [Fact]
    public void EnemiesWalkToTheTowerThenChaseAndHitThePlayerFromTwoUnits()
    {
        // Walking right for 3.2 seconds at 5 units per second takes the player from x = 100 to
        // about x = 116, away from where the enemies arrive.
        Do("key F2", "move 1 0", "wait 3.2", "move 0 0");
        var old = UnityEngine.Object.FindObjectsOfType<EnemyController>().Single().gameObject;
        WaitUntilTime(9.9f);
        Assert.InRange(Vector2.Distance(old.transform.position, PlayerPosition), 1.8f, 2f);
        Assert.Equal("94 / 100", scene.HpText.text);
        WaitUntilTime(11f);
        var enemy = UnityEngine.Object.FindObjectsOfType<EnemyController2>().Single().gameObject;
        Assert.InRange(enemy.transform.position.x, 120f, 124f);
        Assert.Equal(0f, enemy.transform.position.y);
        WaitUntilTime(14.5f);
        Assert.InRange(Vector2.Distance(enemy.transform.position, PlayerPosition), 1.8f, 2f);
        Assert.Equal("87 / 100", scene.HpText.text);
        WaitUntilTime(20f);
        Assert.InRange(Vector2.Distance(enemy.transform.position, PlayerPosition), 1.8f, 2f);
    }

    [Fact]
    public void TowerFallsToEnemyHitsAndTheGameIsOver()
    {
        WaitUntilTime(17f);
        // With no one fighting back, the enemy stands near x = 112 at 17 seconds, and the tower
        // then takes hits until the game-over screen shows.
        Assert.Equal(112f, UnityEngine.Object.FindObjectsOfType<EnemyController2>().Single().transform.position.x, 0.1f);
        WaitUntil(() => scene.GameOverUI.activeSelf);
        Assert.Contains("GameOver", scene.Sounds);
        Assert.Contains("5", scene.PopUps());
        Assert.Null(GameObject.FindWithTag("Tower"));
        // Once the game is over the time scale is 0, so a one-second wait leaves Time.time where
        // it was.
        float over = Time.time;
        Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(over, Time.time);
    }

    [Fact]
    public void PlayerIsHurtThenDiesAndRevivesAtFullHealth()
    {
        // Two enemies stand two units from the player; one hit takes 5 health, and the fill bar
        // shows 95 / 100 = 0.95.
        Spawn(2, 0);
        Spawn(2, 0);
        WaitUntilTime(1.05f);
        Assert.Equal("95 / 100", scene.HpText.text);
        Assert.Equal(0.95f, scene.HpFill.fillAmount);

        WaitUntil(() => scene.ReviveCanvas.activeSelf);
        Assert.Equal("0 / 100", scene.HpText.text);
        // Halfway through the revive wait the text counts down and health stays 0; after five
        // seconds the player is back at 100 with normal scale.
        Do("wait 2.5");
        Assert.Equal("Revive In: 2", scene.ReviveText.text);
        Assert.Equal("0 / 100", scene.HpText.text);
        Do("wait 2.5");
        Assert.False(scene.ReviveCanvas.activeSelf);
        Assert.Equal("100 / 100", scene.HpText.text);
        Assert.Equal(Vector3.one, scene.Player.transform.localScale);
    }

    [Fact]
    public void PotionHealsFiftyWhenFiftyIsMissingOncePerCooldown()
    {
        // At full health the potion heals nothing but still empties its fill bar, which starts the
        // cooldown; nine seconds later the bar shows 0.2.
        Do("key H");
        Assert.Equal("100 / 100", scene.HpText.text);
        Assert.Equal(0f, scene.PotionFill.fillAmount);
        Do("wait 9");
        Assert.Equal(0.2f, scene.PotionFill.fillAmount);
        Spawn(2, 0);
        WaitUntil(() => scene.HpText.text == "50 / 100");
        Do("key H");
        Assert.Equal("50 / 100", scene.HpText.text);

        // For each starting health the scene is rebuilt so the potion is ready: 50 heals to 100
        // and 30 to 80, and the next enemy hit takes 5.
        foreach (int health in new[] { 50, 30 })
        {
            scene = GameScene.Build();
            Spawn(2, 0);
            WaitUntil(() => scene.HpText.text == health + " / 100");
            Do("key H");
            Assert.Equal(health + 50 + " / 100", scene.HpText.text);
            Assert.Equal((health + 50) / 100f, scene.HpFill.fillAmount);
            WaitUntil(() => scene.HpText.text != health + 50 + " / 100");
            Assert.Equal(health + 45 + " / 100", scene.HpText.text);
        }
    }

    [Fact]
    public void ExitMenuOpensClosesResumesAndQuits()
    {
        Do("key Escape");
        Assert.True(scene.ExitUI.activeSelf);
        Do("key Escape");
        Assert.False(scene.ExitUI.activeSelf);
        Do("key Escape", "button resume");
        Assert.False(scene.ExitUI.activeSelf);
        Do("key Escape");
        Assert.True(scene.ExitUI.activeSelf);
        Assert.False(Application.quitCalled);
        Do("button exit");
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void MusicPlaysFollowerClosesInAndBackgroundLoops()
    {
        Assert.Equal(new[] { "BackgroundMusic" }, scene.Sounds);
        float distance = Vector2.Distance(scene.Follower.transform.position, PlayerPosition);
        Do("wait 1");
        // The follower closes in by about 2 units over one second.
        Assert.Equal(distance - 2, Vector2.Distance(scene.Follower.transform.position, PlayerPosition), 0.05f);
        Do("wait 6.8");
        // The background reaches x = 19.5 at 7.8 seconds and is back near 0.5 at 8.2 seconds, so
        // it wraps around instead of moving on.
        Assert.Equal(19.5f, scene.Background.transform.position.x, 0.1f);
        Do("wait 0.4");
        Assert.Equal(0.5f, scene.Background.transform.position.x, 0.1f);
    }

    [Fact]
    public void HoldingTheButtonSwingsTheWeaponEveryFrame()
    {
        // Holding the button for 0.2 seconds fires the Attack trigger 10 times, and releasing it
        // stops any more.
        Do("hold 0.2");
        Assert.Equal(10, Triggers(scene.Weapon, "Attack"));
        Do("wait 0.2");
        Assert.Equal(10, Triggers(scene.Weapon, "Attack"));
    }
}
