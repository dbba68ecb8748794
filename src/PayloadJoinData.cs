/*
 * Serializable pair of unsigned 64-bit user and guild ids.
 */
using System;
using UnityEngine;

[Serializable]
public class PayloadJoinData
{
    public UInt64 UserId;
    public UInt64 GuildId;
}
