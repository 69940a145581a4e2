/*
 * Data asset holding one laser setup; LaserControl.LoadFromDataAsset copies all of these values
 * into a laser. Each phase is given as three durations in seconds, and the laser sums them into
 * that phase's length before waiting it out.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/LaserParameters", order = 1)]
public class LaserParameters : ScriptableObject, IDamageDealer
{
    [field: SerializeField]
    public List<string> DamagesTags { get; set; } = new List<string>();
    [field: SerializeField]
    public List<string> CollisionTags { get; set; } = new List<string>();

    [field: SerializeField]
    public float Damage { get; set; } = 1;
    [field: SerializeField]
    public float Cooldown { get; set; } = 1;
    [Space(10)]
    public float Width;

    public float RotationSpeed;
    public Color _Color;
    [Space(10)]
    public float AnticipationStartTime;
    public float AnticipationMidTime;
    public float AnticipationEndTime;
    [Space(10)]
    public float LaserStartTime;
    public float LaserMidTime;
    public float LaserEndTime;
}
