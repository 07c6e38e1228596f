/*
 * Describes an achievement by a general id, a name and a Unity object.
 */
namespace LanraRen.Basics.Achievements
{
    using UnityEngine;

    public interface IAchievement
    {
        string idGeneral { get; }
        string name { get; }
        Object obj { get; }
    }
}
