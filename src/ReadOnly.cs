/*
 * Empty PropertyAttribute subclass; AnimalSpineRotator tags its currentAngle field with it.
 */
using UnityEngine;

public class ReadOnly : PropertyAttribute
{
}
