/*
 * A popup component that carries a skating type for other code to set and read.
 */
using UnityEngine;

public class CSStartPopup : MonoBehaviour
{
    public SkatingType skatingType { get; set; }
}
