/*
 * Wraps one GameObject so it can be requested as either IContext<GameObject> or
 * IContext<Transform>. The Transform is read from the GameObject on each access.
 */
using UnityEngine;

namespace LanraRen.Common.Xnode
{
    public class BasicGameObjectContext : IContext<GameObject>, IContext<Transform>
    {
        private GameObject gameObject;
        public BasicGameObjectContext(GameObject gameObject){this.gameObject = gameObject;}
        Transform IContext<Transform>.item => gameObject.transform;
        GameObject IContext<GameObject>.item => gameObject;
    }
}
