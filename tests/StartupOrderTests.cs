/*
 * Checks that the example scene's scripts start in the order their execution-order attributes set,
 * both by running the scene and comparing its logs and by reading each script's order through
 * MonoImporter.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class StartupOrderTests
{
    [Fact]
    public void ExampleSceneLogsInStartUpOrder()
    {
        Host.Reset();
        Scenes.Start("ExampleScene");
        Host.Run(0.1f);

        Assert.Equal(new[] { "First", "Second", "Third", "Fourth" }, Host.Logs);
    }

    static int Order<T>()
    {
        // The type's assembly is loaded first so that the importer can find the script for that
        // class.
        Host.LoadScripts(typeof(T).Assembly);
        return MonoImporter.GetExecutionOrder(MonoImporter.GetAllRuntimeMonoScripts().First(s => s.GetClass() == typeof(T)));
    }

    [Fact]
    public void OrdersComeFromTheAttributes()
    {
        Assert.Equal(new[] { -10, 0, 100, 120 }, new[] { Order<Script2>(), Order<Script1>(), Order<Script3>(), Order<Script4>() });
        Assert.True(Order<InitByLevelData>() < Order<InitHand>());
        Assert.True(Order<InitByLevelData>() < Order<GridInitialCardPlacement>());
        Assert.True(Order<GridCreator>() < Order<GridInitialCardPlacement>());
        Assert.True(Order<EffectSolver>() < Order<GridInitialCardPlacement>());
        Assert.True(Order<MovingData>() < Order<PlayerMoving>());
    }
}
