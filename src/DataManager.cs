/*
 * Singleton MonoBehaviour that declares no members beyond what SingletonMono<DataManager>
 * provides.
 */
using UnityEngine;

public class DataManager : SingletonMono<DataManager>
{
}
