// Stand-in for the third-person character package: a character that can die. It moves nothing;
// the host sets isDead and invokes onDead.
using UnityEngine;
using UnityEngine.Events;

namespace Invector
{
    public class vCharacter : MonoBehaviour
    {
        public UnityEvent<GameObject> onDead = new UnityEvent<GameObject>();
        public bool isDead;
    }
}

namespace Invector.CharacterController
{
    public class vThirdPersonController : Invector.vCharacter { }
}
