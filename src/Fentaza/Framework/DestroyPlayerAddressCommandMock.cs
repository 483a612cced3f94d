/*
 * Makes no request: it logs the address's first line and calls back with true at once, with no
 * Retain because nothing runs asynchronously.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

namespace Fentaza.Framework
{
	public class DestroyPlayerAddressCommandMock : Command
	{
		[Inject]
		public TTAddressModel playerAddress { get; set; }

		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			Debug.Log(string.Format("Player Address : {0} - Destroyed", playerAddress.address1));
			if (callback != null) callback(true);
		}
	}
}
