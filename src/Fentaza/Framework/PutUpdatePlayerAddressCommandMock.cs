/*
 * Makes no request: it logs the address's first line and reports success at once.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

namespace Fentaza.Framework
{
	public class PutUpdatePlayerAddressCommandMock : Command
	{
		[Inject]
		public TTAddressModel address { get; set; }

		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			Debug.Log(string.Format("Update Addreess {0} Success!", address.address1));
			
			if (callback != null) callback(true);
		}
	}
}
