// Stand-ins for the car-controller asset's follow camera and settings, outside code that can't be had
// here, and for the main camera's angle script beside it: the members the game's scripts use. Nothing
// renders; the host reads what the scripts set.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCC_Settings
{
    public static RCC_Settings Instance { get; } = new RCC_Settings();
    public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}

public class CameraAngles : MonoBehaviour { }
