/*
 * Declares an empty class in the SmartBeat namespace, without members.
 */
using UnityEngine;

namespace SmartBeat
{
    public class SmartBeatIOSBinding
    {
    }
}
