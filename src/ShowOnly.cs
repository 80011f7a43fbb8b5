/*
 * Empty PropertyAttribute subclass with no members, shaped like ReadOnly.
 */
using UnityEngine;

public class ShowOnly : PropertyAttribute
{
}
