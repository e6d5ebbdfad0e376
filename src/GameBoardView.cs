using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections.Generic;

/// <summary>
/// Shows a view for a GameBoard.
/// </summary>
public class GameBoardView : MonoBehaviour
{
	/// <summary>
	/// How many rows ahead of the player's calculated row are kept built.
	/// </summary>
	public int numRows;
	
	[Tooltip("Number of rows from the start of a level to skip placing environment rows under.")]
	public int skipEnvironmentRows;
	
	public GameBoard gameBoard;
	public List<Environment> environments;

	// Cached dictionaries of Environment.Pieces
	private List<Dictionary<Cell.Type, List<Piece>>> envCellTypePieces;
	
	private Player player;
	
	[Serializable]
	public struct Environment
	{
		public string name;
		public EnvironmentRow[] rows;
		public List<Piece> pieces;
		public TransitionRow transitionIn;
		public TransitionRow transitionOut;

		public Color fogColor;
		public float sunIntensity;
		public float ambientIntensity;
		public float reverb;
	}
	
	public int environmentRowsGenerated
	{
		get; private set;
	}
	
	public event Action<Environment, Environment> onChangeEnvironment;
	
	private void Awake()
	{
		// Build dictionaries for quick lookups of Environment pieces by CellType
		envCellTypePieces = new List<Dictionary<Cell.Type, List<Piece>>>();
		foreach (var env in environments)
		{
			var cellTypePieces = new Dictionary<Cell.Type, List<Piece>>();
			int numPieces = env.pieces.Count;
			for (int j = 0; j < numPieces; j++)
			{
				Piece p = env.pieces[j];
				if (!cellTypePieces.ContainsKey(p.cellType))
					cellTypePieces.Add(p.cellType, new List<Piece>());

				cellTypePieces[p.cellType].Add(p);
			}
			envCellTypePieces.Add(cellTypePieces);
		}
	}
	
	public void SetPlayer(Player player)
	{
		this.player = player;
		// Building starts at the player's current row, so rows behind the player are never
		// created.
		endRow = player.index.y;
		
		FillRows();
	}

	public void Clear()
	{
		// Destroy all child GameObjects expect environment
		foreach (Transform child in transform)
		{
			if (child.name == ENVIRONMENT_NAME)
				continue;

			Destroy(child.gameObject);
		}
		
		// Destroy environment
		Destroy(environmentContainer);
		environmentContainer = null;

		endRow = player.index.y;
		newEnvironmentRow = null;
		previousLevel = null;

		environmentRowsGenerated = 0;
		
		// Rebuilds immediately rather than waiting for the next frame.
		Update();
	}
	
	private void Update()
	{
		FillRows();
	}
	
	private int endRow;
	private LevelV2 previousLevel;

	private EnvironmentRow newEnvironmentRow;
	private GameObject environmentContainer;
	private const string ENVIRONMENT_NAME = "environment";
	
	/// <summary>
	/// This creates the ground and pieces for each GroundRow
	/// </summary>
	public void FillRows()
	{
		if (player == null)
			return;

		if (environmentContainer == null)
		{
			environmentContainer = new GameObject(ENVIRONMENT_NAME);
			environmentContainer.transform.parent = transform;
			environmentContainer.transform.localPosition = Vector3.zero;
		}

		// Stops early when the board has no level for endRow, and resumes on a later Update once
		// more rows are loaded.
		while (endRow < player.calculatedIndex.y + numRows)
		{
			// Get Environment Type from GameBoard
			LevelV2 level = gameBoard.GetLevelAtRow(endRow);
			
			if (level == null)
				return;
			
			int index = level.environmentType;
			Environment env = environments[index];
			// With no previous level the first environment stands in, only so the comparison below
			// has a value.
			Environment previousEnvironment = previousLevel == null ? environments[0] : environments[previousLevel.environmentType];
			
			// Transitions begin only on even rows so they line up with the two-row environment
			// pieces, and never when leaving the tutorial.
			if (previousLevel != null
			    && level != previousLevel
			    && !previousLevel.isTutorial
			    && previousEnvironment.transitionOut != null
			    && env.transitionIn != null
			    && endRow % 2 == 0)
			{
				// Spawn the Transitions
				AddTransition(previousLevel.environmentType, previousEnvironment.transitionOut);
				AddTransition(level.environmentType, env.transitionIn);
			}
			else
			{
				AddRow(level.environmentType);

				// Track number of rows since GameBoard or Environment changes.
				environmentRowsGenerated++;
			}

			// Tell listeners that we have finished generating and spawning pieces for a new Environment
			if (previousLevel != null && level != previousLevel && !previousLevel.isTutorial && onChangeEnvironment != null)
			{
				// The counter restarts at the environment change, even if a transition was placed
				// instead of a row.
				environmentRowsGenerated = 0;
				onChangeEnvironment(previousEnvironment, env);
			}

			previousLevel = level;
		}
	}

	/// <summary>
	/// Instantiate Environment Transition and fill the rows it contains.
	/// </summary>
	private void AddTransition(int environmentType, TransitionRow transitionPrefab)
	{
		Vector3 position = gameBoard.GetCellPosition(new Index2(0, endRow));
		
		// Offset the position of the transition row by the width of the board
		position.z += gameBoard.cellSize / 2;
		
		TransitionRow transition = Instantiate(transitionPrefab, position, Quaternion.identity);
		transition.transform.parent = environmentContainer.transform;
		
		for (int i = 0; i < transition.groundRows.Length; ++i)
		{
			AddRowPieces(endRow, envCellTypePieces[environmentType], transition.groundRows[i]);
			// A transition consumes as many board rows as it has ground rows.
			endRow++;
		}
	}

	/// <summary>
	/// Instantiate EnvironmentRows and fill the GroundRows they contain.
	/// </summary>
	private void AddRow(int environmentType)
	{
		GroundRow groundRow = null;
		// Even rows spawn a new two-row EnvironmentRow and use its first ground row; the following
		// odd row uses its second and then drops it.
		if (endRow % 2 == 0)
		{
			newEnvironmentRow = AddEnvironmentRow(endRow, environments[environmentType]);
			if (newEnvironmentRow != null)
				groundRow = newEnvironmentRow.groundRow1;
		}
		else
		{
			if (newEnvironmentRow != null)
			{
				groundRow = newEnvironmentRow.groundRow2;
				newEnvironmentRow = null;
			}
		}
		
		AddRowPieces(endRow, envCellTypePieces[environmentType], groundRow);
		endRow++;
	}

	/// <summary>
	/// Instantiates an EnvironmentRow.  Even numbered row # is EnvironmentRow.groundRowA, odd is groundRowB.
	/// </summary>
	/// <param name="rowIndex">Board Index for the row this Environment is appearing under</param>
	/// <param name="env">Environment</param>
	private EnvironmentRow AddEnvironmentRow(int rowIndex, Environment env)
	{
		// The first skipEnvironmentRows rows get no environment, so both of their ground rows stay
		// null.
		if (rowIndex < skipEnvironmentRows)
			return null;
		
		Vector3 cellPosition = gameBoard.GetCellPosition(new Index2(0, rowIndex));
		
		// Offset the position of the row by the width of the board
		cellPosition.z += gameBoard.cellSize / 2;
		
		EnvironmentRow rowPrefab = env.rows[UnityEngine.Random.Range(0, env.rows.Length)];
		
		EnvironmentRow row = Instantiate(rowPrefab);
		row.Initialize(cellPosition, environmentContainer.transform);
		return row;
	}
	
	/// <summary>
	/// Adds Pieces to a specific row of the GameBoard.
	/// </summary>
	void AddRowPieces(int rowIndex, Dictionary<Cell.Type, List<Piece>> cellTypePieces, GroundRow groundRow)
	{
		for (int x = 0; x < gameBoard.width; ++x)
		{
			// Null includes cells in cellOverrides, so cells marked empty earlier are not filled
			// twice.
			if (gameBoard[x, rowIndex] == null)
				continue;

			Index2 index = new Index2(x, rowIndex);
			Cell cell = gameBoard[x, rowIndex];
			
			Piece newPiece = null;
			
			if (cellTypePieces.ContainsKey(cell.type))
			{
				List<Piece> pieceInEnvironment = cellTypePieces[cell.type];

				if (pieceInEnvironment.Count > 0)
				{
					Piece piecePrefab = pieceInEnvironment[UnityEngine.Random.Range(0, pieceInEnvironment.Count)];
					// GetCellPosition is local to the board, so it is turned into world space
					// before instantiating.
					Vector3 piecePosition = transform.TransformPoint(gameBoard.GetCellPosition(index));
					
					newPiece = Instantiate(piecePrefab, piecePosition, Quaternion.identity);
					
					if (newPiece != null)
					{
						newPiece.transform.parent = transform;

						cell.AdjustPiece(newPiece);
					}
				}
				else
				{
					// No Pieces to spawn...
					// so mark as empty so we dont highlight lane
					gameBoard.cellOverrides.Add(index);
				}
			}
			else
			{
				// Pieces not in Environment...
				// so mark as empty so we dont highlight lane
				gameBoard.cellOverrides.Add(index);
			}
			
			// Only pieces flagged noGround hide the ground sprite under their column.
			if (groundRow != null && newPiece != null)
			{
				if (newPiece.noGround)
					groundRow.TurnOff(x);
			}
		}
	}
	
	/// <summary>
	/// Works out whether the environment has a piece
	/// for the cell type.
	/// </summary>
	public bool EnvironmentHasPieceForType(int environment, Cell.Type type)
	{
		// An environment index outside the list throws.
		Dictionary<Cell.Type, List<Piece>> cellTypePieces = envCellTypePieces[environment];
		return cellTypePieces.ContainsKey(type) && cellTypePieces[type].Count > 0;
	}
}
