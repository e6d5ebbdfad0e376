/*
 * On Start, after the base setup, spawns its prefab at this piece's position with no rotation and
 * no parent.
 */
using UnityEngine;

public class TransitionPiece : Piece
{
    [SerializeField] private GameObject prefab;
    
    protected override void Start()
    {
        base.Start();
        Instantiate(prefab, transform.position, Quaternion.identity);
    }
}
