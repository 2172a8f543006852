// Stand-in for the game's presentation layer (an entity's model in the scene): links the scene object back to its entity.
using UnityEngine;

public class EntityRender : MonoBehaviour
{
	public Entity entity;
}
