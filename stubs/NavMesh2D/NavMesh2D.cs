// Plain stand-in of the 2D navigation mesh library (global namespace): the mesh is an open plane, so every point is on it and every
// path is the straight line to its end. The agent moves its transform (x, y; z kept) toward its destination at its speed each frame,
// and stops within its stopping distance. Without a path, or while stopped, a velocity set from code moves it and decays by its acceleration.
using UnityEngine;
using UnityEngine.AI;

public struct NavMeshHit2D
{
    public Vector2 position;
}

public static class NavMesh2D
{
    public static bool SamplePosition(Vector2 sourcePosition, out NavMeshHit2D hit, float maxDistance, int areaMask = -1)
    {
        hit = new NavMeshHit2D { position = sourcePosition };
        return true;
    }
}

public class NavMeshPath2D
{
    public Vector2[] corners = new Vector2[0];
}

public class NavMeshAgent2D : MonoBehaviour
{
    public float speed = 3.5f;
    public float acceleration = 8f;
    public float stoppingDistance;
    public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

    Vector2 destinationPoint;
    bool hasDestination;

    public Vector2 velocity { get; set; }
    public bool isStopped { get; set; }
    public bool isOnNavMesh => isActiveAndEnabled;

    public Vector2 destination => hasDestination ? destinationPoint : (Vector2)transform.position;

    public NavMeshPath2D path
    {
        get
        {
            var p = new NavMeshPath2D();
            if (hasDestination) p.corners = new[] { (Vector2)transform.position, destinationPoint };
            return p;
        }
    }

    public bool SetDestination(Vector2 v)
    {
        destinationPoint = v;
        hasDestination = true;
        return true;
    }

    public bool CalculatePath(Vector2 targetPosition, NavMeshPath2D path)
    {
        path.corners = new[] { (Vector2)transform.position, targetPosition };
        return true;
    }

    public void ResetPath()
    {
        hasDestination = false;
    }

    public void Move(Vector2 offset)
    {
        var p = transform.position;
        transform.position = new Vector3(p.x + offset.x, p.y + offset.y, p.z);
    }

    public bool Warp(Vector2 newPosition)
    {
        transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
        hasDestination = false;
        velocity = Vector2.zero;
        return true;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (hasDestination && !isStopped)
        {
            Vector2 position = transform.position;
            Vector2 toTarget = destinationPoint - position;
            float distance = toTarget.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                velocity = Vector2.zero;
                return;
            }
            velocity = toTarget / distance * speed;
            Move(toTarget / distance * Mathf.Min(speed * dt, distance));
        }
        else if (velocity != Vector2.zero)
        {
            Move(velocity * dt);
            velocity = Vector2.MoveTowards(velocity, Vector2.zero, acceleration * dt);
        }
    }
}

public class NavMeshObstacle2D : MonoBehaviour
{
    public NavMeshObstacleShape shape = NavMeshObstacleShape.Capsule;
    public Vector2 size = Vector2.one;
    // Kept as set: the stand-in mesh has no holes to rebuild.
    public bool navObstacleChanged;
}
