/*
 * End-to-end race checks on world-map level 7. They run the "hazard" account's runner forward by
 * engine steps and read HP, states, speed, coins and skill points at fixed x positions. EnterRace
 * takes the menus through to a started race and returns the player. RunTo waits up to 60 seconds
 * for the runner to pass an x. Chunk reads a placed chunk by its child index under a named root,
 * so the tests can watch it being moved on ahead.
 */
using UnityEngine;
using Xunit;

public class HazardTests
{
    // level 1-7 (open to the "hazard" account) raced from the world map; each 400 m chunk: a trap at -150, a crow at -100, a skeleton
    // at -50, a mushroom at +50, quicksand at +120 (Levels/Terrains/Hazards), an amethyst at +150 and an immune ball at +190 (Levels/Benefits/Gems)
    static PlayerLogic EnterRace(GameRun game)
    {
        // Level 7 is entered with skill slot 9 learned. The Loading scene's Continue needs half a
        // second after it appears before it is clicked.
        game.Click("MainPanel/LevelSelectButton");
        game.Click("LevelItem7");
        game.Click("LevelSelectInfoPanel/EnterButton");
        game.Click("activeskillgrid/9");
        game.Click("LevelSelectSkillPanel/StartButton");
        game.Until(() => game.Find("LoadingRoot/continuebtn") != null);
        game.Wait(0.5f);
        game.Click("LoadingRoot/continuebtn");
        // Only a press down is sent to the start tip, and then 0.1 s runs before the player
        // instance is read.
        NGUIHost.Press(game.Find("StartTippanel(Clone)"), true);
        game.Wait(0.1f);
        return PlayerLogic.instance;
    }

    static void RunTo(GameRun game, PlayerLogic player, float x)
    {
        // The 60-second limit is wall-clock time for Until. The runner's x is in the race's own
        // metres.
        game.Until(() => player.transform.position.x > x, 60);
    }

    static Transform Chunk(string holder, int index)
    {
        // Throws if no active object has the holder's name. The index is the child's order under
        // it, not a chunk number.
        return GameObject.Find(holder).transform.GetChild(index);
    }

    [Fact]
    public void J23_TheRunnerMeetsTrapsMonstersTerrainsPickupsAndTheNextChunks()
    {
        using (GameRun game = new GameRun("hazard").Start())
        {
            PlayerLogic player = EnterRace(game);
            Assert.Equal("Meadow 7", GameManager.instance.GetLevelConfig().name);
            float hp = player.HP();
            // Child 1 of Terrains is the chunk at x 400, so its trap sits at 250, the crow at 300,
            // the skeleton at 350, the mushroom at 450 and the quicksand at 520.
            Transform first = Chunk("Terrains", 1);

            RunTo(game, player, 280);
            // Passing 280 costs the trap's 20 HP, and the trap's ReduceHP part is hidden once hit.
            // The crow (15) and the skeleton (30) follow, 65 in all.
            Assert.Equal(hp - 20, player.HP());
            Assert.False(first.Find("ReduceHP").gameObject.activeSelf);
            RunTo(game, player, 320);
            Assert.Equal(hp - 20 - 15, player.HP());
            RunTo(game, player, 400);
            Assert.Equal(hp - 20 - 15 - 30, player.HP());

            RunTo(game, player, 441);
            Assert.NotNull(player.HasState(UnitStateFactory.UnitStateID.ElasticJump));
            Assert.True(player.speed.y > 0);
            Assert.True(first.Find("ElasticityMushroom/mushroom_hit1").gameObject.activeSelf);
            // The bounce must end on its own, or this waits the full default 20 seconds and fails.
            game.Until(() => player.HasState(UnitStateFactory.UnitStateID.ElasticJump) == null);

            float speed = player.originspeedvalue;
            RunTo(game, player, 521);
            Assert.True(player.originspeedvalue < speed);
            RunTo(game, player, 600);
            // The amethyst at 550 gives one skill point, and the immune ball at 590 starts the
            // ImmuneBall state.
            Assert.Equal(1, GameManager.instance.Skillpoints());
            Assert.NotNull(player.HasState(UnitStateFactory.UnitStateID.ImmuneBall));
            RunTo(game, player, 660);
            // The next chunk's trap at 650 is passed without losing HP, and the immune ball's
            // state is used up by it.
            Assert.Equal(hp - 65, player.HP());
            Assert.Null(player.HasState(UnitStateFactory.UnitStateID.ImmuneBall));

            RunTo(game, player, 730);
            hp = player.HP();
            int coins = GameManager.instance.Coins();
            NGUIHost.Press(game.Find("jumpsprite"), true);
            NGUIHost.Press(game.Find("jumpsprite"), false);
            // A jump pressed and released at 730 clears the skeleton at 750 with no HP lost, and
            // the coin count rises by 10.
            RunTo(game, player, 760);
            Assert.Equal(hp, player.HP());
            Assert.Equal(coins + 10, GameManager.instance.Coins());

            // 2000 m behind the runner the first chunk goes 4800 m ahead, its parts shown again one by one
            Assert.Equal(400, first.position.x);
            RunTo(game, player, 2401);
            game.Wait(0.5f);
            // Passing 2401 puts the runner 2000 past the first chunk's 400, so the chunk moves
            // 4800 ahead to 5200. The Obstacles chunk with the same index moves with it.
            Assert.Equal(5200, first.position.x);
            Assert.Equal(5200, Chunk("Obstacles", 1).position.x);
            Assert.True(first.Find("ReduceHP").gameObject.activeSelf);
        }
    }

    // the race's speed grows every 25 s (autoIncreaseSpeed): a quicksand tile gives back what it took, not the start speed
    [Fact]
    public void J23_QuicksandKeepsTheSpeedTheRunnerGained()
    {
        using (GameRun game = new GameRun("hazard").Start())
        {
            PlayerLogic player = EnterRace(game);
            float speed = player.originspeedvalue;
            // The quicksand of the chunk at 1200 lies at 1320; by 1300 the speed has already grown
            // over its start value.
            RunTo(game, player, 1300);
            float gained = player.originspeedvalue;
            Assert.True(gained > speed);
            RunTo(game, player, 1340);
            // Exact equality: the tile restores the speed it took, not the speed the race started
            // with.
            Assert.Equal(gained, player.originspeedvalue);
        }
    }
}
