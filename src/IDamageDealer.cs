using System.Collections.Generic;

/// <summary>
/// What every source of damage shares: the tags it damages, the tags that stop it, how much it
/// deals and how long it waits between hits.
/// </summary>
public interface IDamageDealer
{
    List<string> DamagesTags { get; set; }
    List<string> CollisionTags { get; set; }
    float Damage { get; set; }
    float Cooldown { get; set; }
}
