/*
 * Base for anything placed on the game board. The first piece to start looks up the board and
 * player by tag and caches them in static fields shared by all pieces. Each piece then derives its
 * cell index from its world position and shows either its dark-cell or light-cell objects. The
 * index can also be set directly and converted to zero-based form through the board.
 */
using System;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public Cell.Type cellType;
    public bool noGround;

    [SerializeField] private GameObject[] darkCellObjects;
    [SerializeField] private GameObject[] lightCellObjects;

    private static GameBoard _board;
    private static Player _player;

    protected GameBoard board
    {
        get { return _board; }
    }

    protected Player player
    {
        get { return _player; }
        set { _player = value; }
    }

    protected virtual void Start()
    {
        // A lookup runs only while its cached reference is null, so a later piece tries again if
        // the first one found nothing.
        if (_board == null)
        {
            var boardObject = GameObject.FindWithTag("board");
            if (boardObject != null)
            {
                _board = boardObject.GetComponent<GameBoard>();
            }
        }
        if (_player == null)
        {
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject != null)
            {
                _player = playerObject.GetComponent<Player>();
            }
        }
        // The index must be set before isDarkCell is read below, since that check depends on it.
        CalculateIndex();

        bool isDarkCell = this.isDarkCell;
        for (int i = 0; i < darkCellObjects.Length; i++)
        {
            darkCellObjects[i].SetActive(isDarkCell);
        }
        for (int i = 0; i < lightCellObjects.Length; i++)
        {
            lightCellObjects[i].SetActive(!isDarkCell);
        }
    }

    public bool isDarkCell
    {
        get
        {
            // On odd rows only column 0 is dark; on even rows columns -1 and 1 are dark. In C# a
            // negative odd y gives a remainder of -1, so such rows take the even-row rule.
            if (index.y % 2 == 1)
            {
                return index.x == 0;
            }
            else
            {
                return index.x == -1 || index.x == 1;
            }
        }
    }

    public Index2 index { get; set; }

    public Index2 zeroIndex
    {
        get { return _board.AsZeroIndex(index); }
    }

    /// <summary>
    /// This overwrites the stored index from the current position, so a piece moved after Start
    /// needs this call to update its index.
    /// </summary>
    public Index2 CalculateIndex()
    {
        index = calculatedIndex;
        return index;
    }

    public Index2 calculatedIndex
    {
        get
        {
            // Without a board or transform, the index falls back to Index2.ZERO.
            if (_board == null || transform == null) return Index2.ZERO;
            return _board.GetPositionCell(transform.position);
        }
    }

}
