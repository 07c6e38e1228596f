using UnityEngine;

/// <summary>
/// The 2D agent's Warp moves only x and y; WarpZ sets the depth that the agent's object keeps.
/// </summary>
public static class NavMeshAgent2DExtensions
{
    public static void WarpZ(this NavMeshAgent2D agent, float z)
    {
        var position = agent.transform.position;
        agent.transform.position = new Vector3(position.x, position.y, z);
    }
}
