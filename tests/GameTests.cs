/*
 * Each test drives the game through Host.Run commands and a few direct calls on the game's static
 * instances, then checks scene objects, PlayerPrefs and the captured console output. The
 * constructor clears saved prefs, resets the time scale, sends Console output to this test's
 * writer and starts the menu, so every test begins at the menu's first screen. Helpers look
 * objects up by the exact names Host's commands create, such as "Enemy(Clone)".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per feature of the game, each from fresh PlayerPrefs through the example's scenes and commands. The engine's
/// state is static, so the tests stay in this one class and run one at a time.
/// </summary>
public class GameTests {
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // Prefs are wiped before Host.Start so the first-run defaults are written fresh. timeScale
        // is static, so a pause left at 0 would otherwise carry over.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        System.Console.SetOut(output);
        Host.Start();
    }

    static void Run(params string[] commands) {
        foreach (var command in commands) {
            Host.Run(command);
        }
    }

    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Only active objects with exactly that name count, so "Enemy(Clone)" leaves out
    /// FastEnemy(Clone).
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);
    static string Shown(string name) => Find(name).GetComponent<Text>().text;
    static int Coins => PlayerPrefs.GetInt(PPKeys.keyCoins);
    static Color Fill => Find("Fill").GetComponent<Image>().color;
    static Button Button(string name) => Find(name).GetComponent<Button>();

    static float Speed(string name) {
        var velocity = Find(name).GetComponent<Rigidbody2D>().velocity;
        return System.MathF.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y);
    }

    /// <summary>
    /// Throws a ball with a 200-pixel drag, lands it on the enemy, then waits three seconds, the
    /// time the kill test shows for a new enemy to come.
    /// </summary>
    static void Kill() => Run("drag 100 500 300 500", "hit Enemy(Clone) PlayerBall(Clone)", "wait 3");

    [Fact]
    public void FirstRunWritesTheDefaultsOnce() {
        Assert.Equal(0, Coins);
        Assert.Equal(3, PlayerPrefs.GetInt(PPKeys.keyHealth));
        Assert.Equal(20, PlayerPrefs.GetInt(PPKeys.keyBallSpeed));
        Assert.Equal(.4f, PlayerPrefs.GetFloat(PPKeys.keyAttackDelay));
        Assert.Equal(2, PlayerPrefs.GetInt(PPKeys.keyBarrageDuration));
        Assert.Equal(2, PlayerPrefs.GetInt(PPKeys.keyBallMass));
        Assert.Equal(3, PlayerPrefs.GetInt(PPKeys.keySphereDuration));
        Assert.Equal("50,50,50,50,50", PlayerPrefs.GetString(PPKeys.keyPrices));
        Assert.Equal("3,1,1,1,1", PlayerPrefs.GetString(PPKeys.keyStatsLevels));
        PlayerPrefs.SetInt(PPKeys.keyCoins, 7);
        Host.Start();
        Assert.Equal(7, Coins);
    }

    [Fact]
    public void SetTestParametersWipesAndWritesDefaultsWith500Coins() {
        // The unrelated "other" key shows that SetTestParameters clears every key, not just the
        // game's.
        PlayerPrefs.SetInt(PPKeys.keyHealth, 9);
        PlayerPrefs.SetString("other", "x");
        Run("click SetTestParameters");
        Assert.Equal(500, Coins);
        Assert.Equal(3, PlayerPrefs.GetInt(PPKeys.keyHealth));
        Assert.Equal("3,1,1,1,1", PlayerPrefs.GetString(PPKeys.keyStatsLevels));
        Assert.False(PlayerPrefs.HasKey("other"));
    }

    [Fact]
    public void StartGameLoadsTheGameWithBannerAndFullHealth() {
        Run("click StartGame");
        Assert.Null(Find("MainMenu"));
        Assert.Contains("Ad: banner", output.ToString());
        var health = Find("Health").GetComponent<Slider>();
        Assert.Equal((3f, 3f), (health.value, health.maxValue));
        Assert.Equal(Color.green, Fill);
    }

    [Fact]
    public void DragThrowsOnceAtSpeedByDistanceAndDelay() {
        // A 50-pixel drag throws nothing and a 200-pixel one throws at speed 10. The third drag
        // comes inside the attack delay, so the count stays at one.
        Run("click StartGame", "drag 100 500 150 500");
        Assert.Equal(0, Count("PlayerBall(Clone)"));
        Run("drag 100 500 300 500");
        Assert.Equal(10, Speed("PlayerBall(Clone)"), 3);
        Run("drag 100 500 300 500");
        Assert.Equal(1, Count("PlayerBall(Clone)"));
    }

    [Fact]
    public void HittingAnEnemyScoresKillsOnceAndANewOneComes() {
        // The first hit scores 1, counts the kill and shows +1, and a second hit adds nothing. The
        // popup is gone after one second, the enemy and its balls after two, and a new enemy
        // appears by three.
        Run("click StartGame", "drag 100 500 300 500", "hit Enemy(Clone) PlayerBall(Clone)");
        var enemy = Find("Enemy(Clone)");
        Assert.Equal(("1", "1", "+1"), (Shown("TextScore"), Shown("Enemies"), Shown("CoinPopup")));
        Assert.All(enemy.GetComponentsInChildren<Rigidbody2D>(), body => Assert.False(body.isKinematic));
        Run("hit Enemy(Clone) PlayerBall(Clone)", "wait 1");
        Assert.Equal("1", Shown("TextScore"));
        Assert.Null(Find("CoinPopup"));
        Run("wait 1");
        Assert.True(enemy == null);
        Assert.Equal(0, Count("EnemyBall(Clone)"));
        Run("wait 1");
        Assert.Equal(1, Count("Enemy(Clone)"));
    }

    [Fact]
    public void HeadshotScoresTwoOnlyOnce() {
        // A head hit is worth 2, and the same head gives nothing the second time.
        Run("click StartGame", "drag 100 500 300 500", "hit Head PlayerBall(Clone)");
        Assert.Equal("2", Shown("TextScore"));
        Run("hit Head PlayerBall(Clone)");
        Assert.Equal("2", Shown("TextScore"));
    }

    [Fact]
    public void EnemyThrowsAt1point9ThenEvery2point5AndBallsLast2Seconds() {
        // Nothing is thrown by 1.85 seconds, and the first throw comes at 1.9 with speed 20 toward
        // negative x. That ball is gone two seconds later, and the next throw arrives about 2.5
        // seconds after the first.
        Run("click StartGame", "wait 1.85");
        Assert.Equal(0, Count("EnemyBall(Clone)"));
        Run("wait 0.05");
        Assert.Equal(20, Speed("EnemyBall(Clone)"), 3);
        Assert.True(Find("EnemyBall(Clone)").GetComponent<Rigidbody2D>().velocity.x < 0);
        Run("wait 1.9");
        Assert.Equal(1, Count("EnemyBall(Clone)"));
        Run("wait 0.1");
        Assert.Equal(0, Count("EnemyBall(Clone)"));
        Run("wait 0.3");
        Assert.Equal(0, Count("EnemyBall(Clone)"));
        Run("wait 0.2");
        Assert.Equal(1, Count("EnemyBall(Clone)"));
    }

    [Fact]
    public void EnemyBallsTakeHealthUntilGameOver() {
        // The headshot first makes the score 2, and wait 2 lets the enemy throw. Three hits from
        // health 3 turn the fill yellow, then red, then end the game, banking 2 coins.
        Run("click StartGame", "drag 100 500 300 500", "hit Head PlayerBall(Clone)", "wait 2", "hit Player EnemyBall(Clone)");
        Assert.Equal(Color.yellow, Fill);
        Run("hit Player EnemyBall(Clone)");
        Assert.Equal(Color.red, Fill);
        Run("hit Player EnemyBall(Clone)");
        Assert.Equal(0, Player.instance.health);
        Assert.Equal(("Enemies downed: 0", " X 2"), (Shown("EnemiesGO"), Shown("ScoreGO")));
        Assert.Equal(2, Coins);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Run("wait 2");
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void ProjectileScoresTwoAndKillsThePlayer() {
        Run("click StartGame", "drag 100 500 300 500");
        // The projectile is placed directly instead of waiting for the spawner. After the ball
        // hits it, it moves at x = -2, and one hit on the player takes all health.
        Object.Instantiate(SpawnEnemies.instance.enemyObj2, new Vector3(2, 0), Quaternion.identity);
        Run("hit Projectile(Clone) PlayerBall(Clone)");
        Assert.Equal("2", Shown("TextScore"));
        Assert.Equal(-2, Find("Projectile(Clone)").GetComponent<Rigidbody2D>().velocity.x);
        Run("hit Player Projectile(Clone)");
        Assert.Equal(0, Player.instance.health);
        Assert.NotNull(Find("GameOver"));
    }

    [Fact]
    public void PlayerBallDeflectsEnemyBallAndTakesALife() {
        // Two seconds in, an enemy ball exists, and deflecting it scores 5. Touching a Life raises
        // health from 3 to 4 and removes both objects.
        Run("click StartGame", "wait 2", "drag 100 500 300 500", "hit PlayerBall(Clone) EnemyBall(Clone)");
        Assert.Equal("5", Shown("TextScore"));
        Assert.NotNull(Find("PlayerBall(Clone)"));
        Object.Instantiate(SpawnEnemies.instance.life, new Vector3(1, 1), Quaternion.identity);
        Run("hit PlayerBall(Clone) Life(Clone)");
        Assert.Equal(4, Player.instance.health);
        Assert.Equal(0, Count("Life(Clone)"));
        Assert.Null(Find("PlayerBall(Clone)"));
    }

    [Fact]
    public void SpawnerKeepsTwoAfterFiveKillsAndTheHardTypeAfterTen() {
        Run("click StartGame");
        // enemiesKilled is set just past a threshold, so one Kill crosses it: 6 plus a kill gives
        // two regular enemies, and 11 plus a kill brings a FastEnemy.
        GameController.instance.enemiesKilled = 6;
        Kill();
        Assert.Equal(2, Count("Enemy(Clone)"));
        GameController.instance.enemiesKilled = 11;
        Kill();
        Assert.Equal(1, Count("FastEnemy(Clone)"));
        // The next game counts its own enemies: it starts with one, and keeps two after five kills again.
        Run("click RestartLevel");
        GameController.instance.enemiesKilled = 6;
        Kill();
        Assert.Equal(2, Count("Enemy(Clone)"));
    }

    [Fact]
    public void BarrageThrowsHarderForItsDurationThenCoolsDown() {
        // Barrage disables its button, starts a 12-second timer, opens its panel and makes a tap
        // throw at 27. Clicking again a second later leaves the timer at 11. After two seconds the
        // speed is back to 20 and the attack delay applies again; by 12 seconds the button works
        // and the timer is hidden.
        Run("click StartGame", "click EnableBarrage BarrageButton");
        Assert.False(Button("BarrageButton").interactable);
        Assert.Equal("12", Shown("BarrageButtonTimer"));
        Assert.NotNull(Find("Barrage"));
        Run("tap 500 500");
        Assert.Equal(27, Speed("PlayerBall(Clone)"), 3);
        Run("wait 1", "click EnableBarrage BarrageButton");
        Assert.Equal("11", Shown("BarrageButtonTimer"));
        Run("wait 1");
        Assert.Null(Find("Barrage"));
        Assert.Equal(20, Player.instance.ballSpeed);
        Run("drag 100 500 300 500", "wait 0.15", "drag 100 500 300 500");
        Assert.Equal(1, Count("PlayerBall(Clone)"));
        Run("wait 10");
        Assert.True(Button("BarrageButton").interactable);
        Assert.False(Find("BarrageButtonTimer").GetComponent<Text>().enabled);
    }

    [Fact]
    public void SphereDestroysEnemyBallsForItsDurationThenCoolsDown() {
        // Waiting 2 seconds provides an enemy ball for the sphere to destroy. The sphere's
        // 3-second duration is over by 3.1, and its cooldown is over 10 seconds after that.
        Run("click StartGame", "wait 2", "click ActivateSphere SphereButton");
        var sprite = Find("Sphere").GetComponent<SpriteRenderer>();
        var collider = Find("Sphere").GetComponent<CircleCollider2D>();
        Assert.True(sprite.enabled && collider.enabled);
        Assert.False(Button("SphereButton").interactable);
        Run("hit Sphere EnemyBall(Clone)");
        Assert.Null(Find("EnemyBall(Clone)"));
        Run("wait 3.1");
        Assert.False(sprite.enabled || collider.enabled);
        Run("wait 10");
        Assert.True(Button("SphereButton").interactable);
    }

    [Fact]
    public void OnlyThePauseMenuStopsTime() {
        // While paused, 3 seconds pass without the throw due at 1.9. Opening the Barrage panel the
        // same way leaves time running.
        Run("click StartGame", "click ShowPanel PauseMenu");
        Assert.Equal(0, Time.timeScale);
        Run("wait 3");
        Assert.Equal(0, Count("EnemyBall(Clone)"));
        Run("click HidePanel PauseMenu");
        Assert.Equal(1, Time.timeScale);
        Run("click ShowPanel Barrage");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartLevelShowsAnInterstitialRemovesTheBannerAndStartsANewGame() {
        // Score and health are changed directly, so the new GameController's score 0 and health 3
        // show the restart reset them.
        Run("click StartGame");
        var old = GameController.instance;
        old.IncreaseScore(3);
        Player.instance.ReduceHealth(1);
        Run("click RestartLevel");
        Assert.Contains("Ad: interstitial", output.ToString());
        Assert.Contains("removed", output.ToString());
        Assert.NotSame(old, GameController.instance);
        Assert.Equal((0, 3), (GameController.instance.score, Player.instance.health));
    }

    [Fact]
    public void MainMenuShowsAnInterstitialRemovesTheBannerAndLoadsTheMenu() {
        Run("click StartGame", "click MainMenu");
        Assert.Contains("Ad: interstitial", output.ToString());
        Assert.Contains("removed", output.ToString());
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void ShopVideoPays100EachTime() {
        // Each video adds 100 coins, and the shop label shows the total, "x100" after the first.
        Run("click StartGame", "click MainMenu", "click OpenPanel Shop", "click ShowRewardedAd");
        Assert.Equal(100, Coins);
        Assert.Equal("x100", Shown("CoinsShop"));
        Run("click ShowRewardedAd");
        Assert.Equal(200, Coins);
    }

    [Fact]
    public void DoubleCoinsVideoBanksTheScoreOnceMore() {
        // The headshot makes the score 2, and Die banks it. The double video adds the same 2 again
        // for a total of 4 and disables its button.
        Run("click StartGame", "drag 100 500 300 500", "hit Head PlayerBall(Clone)");
        Player.instance.Die();
        Run("click ShowRewardedAdDoubleCoins");
        Assert.Equal(4, Coins);
        Assert.Equal(" x 4", Shown("CoinsDouble"));
        Assert.False(Button("DoubleCoins").interactable);
    }
}
