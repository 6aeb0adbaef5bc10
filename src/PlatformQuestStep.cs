/*
 * On Awake, replaces the sibling Quest's step with this step when the running platform is listed.
 */
using UnityEngine;

[RequireComponent( typeof( Quest ) )]
public class PlatformQuestStep : MonoBehaviour
{
	public RuntimePlatform[] platform;
	public Step step;

	void Awake()
	{
		var quest = GetComponent<Quest>();
		foreach( var plat in platform )
		{
			if( Application.platform == plat )
			{
				quest.step = step;
			}
		}
	}
}
