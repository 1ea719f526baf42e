/*
 * On Awake, builds 20 cells named Cell 0 to Cell 19, each with a sprite picked at random from
 * spList, and hands them to the scroll view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class MyScrollViewScene : MonoBehaviour
{
    [SerializeField] private MyScrollView scrollView = default;
    [SerializeField] private List<Sprite> spList;


    private void Awake()
    {
        var cellData = Enumerable.Range(0, 20)
            .Select(i => new MyCellDto(){cellName = "Cell " + i, sp = spList[Random.Range(0, spList.Count)]})
            .ToList();
        
        scrollView.UpdateData(cellData);
    }
}
