/*
 * Maps keyboard presses to the character select scene's left and right actions.
 */
using UnityEngine;

public class CharacterSelectControls : MonoBehaviour
{

    public CharacterSelectScene characterSelectScene;

    private void Update() 
    {
        // Because of the else-if, Left wins if both a left key and a right key go down in the same
        // frame.
        if(Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            characterSelectScene.Left(null);
        }
        
        else if(Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            characterSelectScene.Right(null);
        }
    }
}
