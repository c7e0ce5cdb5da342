/*
 * Defines SlotMachine_old, an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

public class SlotMachine_old : MonoBehaviour
{
}
