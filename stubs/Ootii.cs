// Stand-in for the ootii character controller and camera rig: plain behaviours, neither is rebuilt.
namespace com.ootii.AI.Controllers
{
	public class AdventureController : UnityEngine.MonoBehaviour
	{
	}
}

namespace com.ootii.Cameras
{
	public class AdventureRig : UnityEngine.MonoBehaviour
	{
	}
}
