using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class EditorTests : GameTest
    {
        // The host's editor opens a shipped level copied to the sections folder; a left click over an empty cell paints it
        // with the selected (enemy) brush, and Save writes a file that loads back with the enemy there.
        [Fact]
        public void PaintedEnemyIsSavedAndLoadsBack()
        {
            StartGame();
            string dir = SettingsPanel.GetEditorSectionsPath(), file = Path.Combine(dir, "01.txt");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/levels/01.txt"), file);
            SceneManager.LoadScene(4);
            Engine.Run(0.5f);
            Assert.Null(LevelV2.Load(file).startSection[0, 3]);

            var board = GameObject.FindWithTag("board").GetComponent<GameBoard>();
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(board.GetCellPosition(new Index2(-1, 3), true)));
            Engine.Frame();
            Input.PressMouseButton(0);
            Engine.Frame();
            Input.ReleaseMouseButton(0);
            Engine.Frame();
            Assert.Equal("clicked save", Commands.Click("save"));

            Cell cell = LevelV2.Load(file).startSection[0, 3];
            Assert.IsType<EnemyCell>(cell);
            Assert.Equal(1f, cell.probability);
        }
    }
}
