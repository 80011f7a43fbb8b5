/*
 * Empty AnimalScript subclass; adding it makes Unity attach AnimalJumpScript too.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalJumpScript))]
public class LemurScript : AnimalScript
{
}
