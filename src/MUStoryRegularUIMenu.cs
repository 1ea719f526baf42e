/*
 * Exposes the dialog root's MUUIMenuRef so its resource requests join a caller's load list.
 */
using System.Collections.Generic;

/// <summary>
/// 公演選択のUI (ヘッダーメニュー、フェード、シーンラベル)
/// </summary>
public class MUStoryRegularUIMenu : MUSelectPerformanceUIMenu
{
	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		GetDialogRoot().GetComponent<MUUIMenuRef>().AddResourcesRequests(requests);
	}
}
