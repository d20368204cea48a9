/*
 * Both the constructor and the static RegistNotification have empty bodies, so calling them has no
 * effect.
 */
using UnityEngine;

public class RequestRegistLocalNotification
{
    public RequestRegistLocalNotification()
    {
    }

    public static void RegistNotification()
    {
    }
}
