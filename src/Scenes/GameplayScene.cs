using Agenda.Views;
using UnityEngine;

namespace Agenda.Scenes
{
    /// <summary>
    /// Builds the gameplay scene. This file builds what every part shares (BuildCore); each other part
    /// of the game builds and configures its own managers, prefabs and data in its own file.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>Inactive holder of this scene's prefabs.</summary>
        Transform prefabs;

        /// <summary>The screen stack, on a full-screen RectTransform of the interface canvas.</summary>
        Interface ui;

        /// <summary>Full-screen root of the world view's HUD, on a canvas behind the interface.</summary>
        RectTransform hud;

        /// <summary>Parent of the manager objects.</summary>
        Transform managers;

        public void Build()
        {
            BuildCore();
            BuildWorld();
            BuildOperations();
            BuildUpgrades();
            BuildScreens();
            BuildTutorial();
        }

        partial void BuildWorld();
        partial void BuildOperations();
        partial void BuildUpgrades();
        partial void BuildScreens();
        partial void BuildTutorial();

        void BuildCore()
        {
            prefabs = SceneKit.PrefabHolder("Prefabs");
            managers = SceneKit.Obj("Managers").transform;
        }
    }
}
