using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EditorTests : GameTest
    {
        // The host's editor opens a shipped level of another environment (02) copied to the sections folder, its start section
        // in the fields; a left click over an empty cell paints it with the selected (enemy) brush, and Save writes a file that
        // loads back with the enemy there. A new section ("1", sorted first) is the one then shown.
        [Fact]
        public void PaintedEnemyIsSavedAndLoadsBack()
        {
            StartGame();
            string dir = SettingsPanel.GetEditorSectionsPath(), file = Path.Combine(dir, "02.txt");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/levels/02.txt"), file);
            SceneManager.LoadScene(4);
            Engine.Run(0.5f);
            InputField sectionName = GameObject.Find("editor/panel/inputs/name").GetComponent<InputField>();
            Assert.Equal("start", sectionName.text);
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
            Assert.Equal("clicked new section", Commands.Click("new section"));
            Assert.Equal("1", sectionName.text);
        }

        // A rhythm trap brush with a toggle more than the cell's eight beats takes a clicked trap's beats.
        [Fact]
        public void RhythmTrapBrushWithASpareToggleTakesTheBeats()
        {
            var brush = new GameObject("rhythm brush").AddComponent<RhythmTrapBrush>();
            var toggles = new Toggle[9];
            for (int i = 0; i < toggles.Length; i++) toggles[i] = new GameObject("beat " + i).AddComponent<Toggle>();
            Build.Set(brush, "toggles", toggles);
            brush.Initialize(null, null, 0, new GameObject("probability").AddComponent<Slider>());
            var trap = new RhythmTrapCell();
            trap.onBeats[4] = true;
            brush.SetValues(trap);
            Assert.True(toggles[4].isOn);
            Assert.False(toggles[3].isOn);
        }
    }
}
