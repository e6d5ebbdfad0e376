/*
 * Maps gamepad buttons to the special, the weapon and diagonal moves. The else-if chain acts on
 * one button per frame at most.
 */
using UnityEngine;

public class PlayerControllerGamepad : PlayerController {
  void Update () {
    if (Input.GetButtonDown("Fire1")) {
      UseSpecial();
    }
    else if (Input.GetButtonDown("Fire2")) {
      UseWeapon();
    }
    else if (Input.GetButtonDown("JumpLeft")) {
      Move(new Index2(-1, 1));
    }
    else if (Input.GetButtonDown("JumpRight")) {
      Move(new Index2(1, 1));
    }
  }
}
