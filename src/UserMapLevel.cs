/*
 * Declares an empty UserMapLevel type with no fields or members.
 */
using UnityEngine;

public class UserMapLevel {
}
