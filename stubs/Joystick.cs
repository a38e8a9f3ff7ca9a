// Stand-in for the Joystick asset's type: boll has a field of it and calls none of its members.
using UnityEngine;

public class Joystick : MonoBehaviour { }
