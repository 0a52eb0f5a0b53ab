/*
 * Asset holding one enemy type's shield and score values, exposed read-only at runtime through
 * properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyData", menuName = "Shooting/EnemyData")]
public class EnemyData : ScriptableObject
{
    [SerializeField]
    private int _shield;
    public int Shield => _shield;

    [SerializeField]
    private int _score;
    public int Score => _score;
}
