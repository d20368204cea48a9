/*
 * Strange signal whose int names which of the four hair regions the scissors just cut.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

public class HairSalonPutdownHairSignal : Signal<int>
{
}
