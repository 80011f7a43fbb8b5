/*
 * Empty AnimalScript subclass; adding it makes Unity attach AnimalWalkScript too.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalWalkScript))]
public class RhinoScript : AnimalScript
{
}
