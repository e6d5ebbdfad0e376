/*
 * Spawns a whisp ahead of the player on some forward moves, with the chance set by
 * probabilityPerMove.
 */
using UnityEngine;

public class WhispGenerator : MonoBehaviour
{
    [SerializeField] float probabilityPerMove;
    [SerializeField] int rowsAhead;
    [SerializeField] Whisp whispPrefab;
    [SerializeField] MainScene mainScene;
    [SerializeField] System.Collections.Generic.List<Cell.Type> startCellTypes;

    Player player;
    GameBoard board;

    void Start()
    {
        this.player = this.mainScene.player;
        this.board = this.mainScene.levelGenerator.board;

        // Subscribed here and removed in OnDestroy, so the player does not call back into a
        // destroyed generator.
        this.player.onMoveStart += this.OnPlayerMoveStart;
    }

    void OnDestroy()
    {
        if (this.player != null)
        {
            this.player.onMoveStart -= this.OnPlayerMoveStart;
        }
    }

    void OnPlayerMoveStart(Index2 delta)
    {
        // Only moves with positive y count; for example, a probabilityPerMove of 0.2 spawns on
        // roughly one forward move in five.
        if (delta.y > 0 && Random.value <= this.probabilityPerMove)
        {
            this.GenerateWhisp();
        }
    }

    void GenerateWhisp()
    {
        if (this.board == null || this.player == null)
        {
            return;
        }

        var whisp = Instantiate<Whisp>(this.whispPrefab);
        // The search row is the player's row plus rowsAhead, so row 10 with rowsAhead 3 starts at
        // row 13.
        var cellIndex = this.board.FindNextCellType(this.startCellTypes, this.player.index.y + this.rowsAhead);
        whisp.transform.position = this.board.GetCellPosition(cellIndex);
    }
}
