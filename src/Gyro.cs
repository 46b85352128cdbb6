/*
 * Reports whether the device has a gyroscope, as SystemInfo says.
 */
using UnityEngine;

public static class Gyro
{
    public static bool isSuppported
    {
        get { return SystemInfo.supportsGyroscope; }
    }
}
