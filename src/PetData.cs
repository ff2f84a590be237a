/*
 * The party's pet: the role that owns it, the pet's own role and current army, and the armies it
 * may change to. Saved with the game data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PetData
{
    public int OwnerGUID;
    public int roleGUID;
    public int armyGUID;
    public List<int> unLockArmy = new List<int>();
}
