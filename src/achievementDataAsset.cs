/*
 * Holds the loaded achievementData rows, found in Resources under this class name.
 */
using UnityEngine;

public class achievementDataAsset : TableAsset<achievementData>
{

}
