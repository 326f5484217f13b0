/*
 * One wave: an inspector-edited list of enemy groups spawned in order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
    [HideInInspector]
    public string name = "Fala";
    public List<WaveEnemy> enemies;
}
