using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BattleScenes;

/// <summary>
/// The tutorial's prefab Tutorial/TutorialCanvas, loaded over the battle by the queued StartBattle
/// event: TutorialController and its stages in order. Each stage holds its text, its next button
/// (TutorialNext, wired to NextStage) and the TutorialBaseAction components that run when it starts.
/// </summary>
public static class TutorialPrefabs
{
    public const string TutorialCanvasPath = "Tutorial/TutorialCanvas";

    public static void Register()
    {
        Resources.RegisterPrefab(TutorialCanvasPath, BuildTutorialCanvas);
    }

    static void BuildTutorialCanvas(GameObject root)
    {
        root.name = "TutorialCanvas";
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        var controller = root.AddComponent<TutorialController>();
        var stages = new List<GameObject>();

        // the enemies leave the field while the fleet learns to move
        var stage = Stage(root, controller, stages, "Welcome, commander. This training battle shows how to command your fleet.");
        stage.AddComponent<TutorialDisableEnemies>();

        stage = Stage(root, controller, stages, "Select a ship: click its portrait or the ship itself.");
        Wait(stage, "AnyPlayer");

        stage = Stage(root, controller, stages, "Right click a free cell to move the selected ship there.");
        Wait(stage, "MovePlayer");

        stage = Stage(root, controller, stages, "Press R, or hold the right button and drag, to turn the selected ship.");
        Wait(stage, "RotatePlayer");

        stage = Stage(root, controller, stages, "Pirates! The enemy ships are back on the field.");
        stage.AddComponent<TutorialEnableEnemies>();

        // the pause holds the battle while the targets are chosen
        stage = Stage(root, controller, stages, "The battle is paused (Space). Orders can still be given.");
        stage.AddComponent<TutorialSetBattlePause>();

        stage = Stage(root, controller, stages, "With a ship selected, click an enemy ship to attack it.");
        Wait(stage, "AttackEnemy");

        stage = Stage(root, controller, stages, "Asteroids can be shot too: select a ship and click the asteroid.");
        Wait(stage, "AttackAsteroid");

        stage = Stage(root, controller, stages, "The battle goes on.");
        stage.AddComponent<TutorialSetBattlePause>();

        stage = Stage(root, controller, stages, "Speed the battle up with the 2x or 3x button.");
        Wait(stage, "Button", "Speed2x", "Speed3x");

        stage = Stage(root, controller, stages, "Destroy the pirates to finish the training.", false);

        Set(controller, "m_Stages", stages);
    }

    /// <summary>A stage with its text and frame, and its next button (active unless the stage waits).</summary>
    static GameObject Stage(GameObject root, TutorialController controller, List<GameObject> stages, string text, bool withNext = true)
    {
        var stage = Ui("Stage_" + stages.Count, root.transform);
        var frame = Ui("Frame", stage.transform);
        frame.AddComponent<Image>();
        Label("TutorialText", stage.transform, text);
        if (withNext)
            Btn("TutorialNext", stage.transform, "NEXT").onClick.AddListener(controller.NextStage);
        stages.Add(stage);
        return stage;
    }

    /// <summary>TutorialWaitWhile on the stage: its target action, the buttons it waits for, and the
    /// stage's next button (hidden until the action is done) and frame.</summary>
    static void Wait(GameObject stage, string target, params string[] buttons)
    {
        var wait = stage.AddComponent<TutorialWaitWhile>();
        var field = typeof(TutorialWaitWhile).GetField("m_target", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        field.SetValue(wait, Enum.Parse(field.FieldType, target));
        Set(wait, "m_objects", buttons);
        var next = stage.transform.Find("TutorialNext").gameObject;
        next.SetActive(false);
        Set(wait, "m_NextButton", next);
        Set(wait, "m_Frame", stage.transform.Find("Frame").gameObject);
    }
}
