/*
 * Maps keys to the weapon, the special and diagonal moves, with F for left and J for right. If
 * several keys go down in the same frame, only the first match in the chain acts.
 */
using UnityEngine;

public class PlayerControllerKeys : PlayerController {

  public KeyCode weaponKey = KeyCode.Space;
  public KeyCode specialKey = KeyCode.R;

  void Update () {
    if (Input.GetKeyDown(weaponKey)) {
      UseWeapon();
    }
    else if (Input.GetKeyDown(specialKey)) {
      UseSpecial();
    }
    else if (Input.GetKeyDown(KeyCode.F)) {
      Move(new Index2(-1, 1));
    }
    else if (Input.GetKeyDown(KeyCode.J)) {
      Move(new Index2(1, 1));
    }
  }

}
