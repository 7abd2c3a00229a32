/*
 * Each trigger entry adds 100 to the explorer achievement's progress.
 */
using UnityEngine;
public class ExplorerAchievementTrigger : MonoBehaviour
{

	void OnTriggerEnter ()
	{
		ProgressMonitor.instance.incrementAchievement (ProgressConstant.ACH_THE_EXPLORER, 100);
	}
}
