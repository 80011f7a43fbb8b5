/*
 * Empty MonoBehaviour base from which the per-species components derive.
 */
using UnityEngine;

public class AnimalScript : MonoBehaviour
{
}
