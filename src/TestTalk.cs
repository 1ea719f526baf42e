/*
 * Exercises the modal window by parsing a comma-separated definition into select and root lists
 * and running the window with them.
 */
using System.Collections.Generic;

using UnityEngine;

public class TestTalk : MonoBehaviour
{
	#region SerializeFields
	[ SerializeField ]
	MUADUIModalWindow _modal;
	#endregion


    void Start()
    {
		BriviTia.ModalWindowData modalData = new BriviTia.ModalWindowData();
		string s = "select=hoge|hige,root=01|02";
		// Splitting on commas yields the two entries "select=hoge|hige" and "root=01|02" for the
		// parser.
		var list = new List<string>( s.Split( ',' ) );
		modalData = BriviTia.ModalWindowData.CreateModalWindowData( list );
		StartCoroutine( _modal.coWorkModalWindow( modalData.selectList, modalData.rootList ) );

	}
}
