/*
 * Parameterless StrangeIoC signal that adds no members to Signal.
 */
using UnityEngine;

public class CocoGameStartSignal : strange.extensions.signal.impl.Signal
{
}
