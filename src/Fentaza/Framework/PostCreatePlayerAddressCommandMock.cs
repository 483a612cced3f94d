/*
 * Makes no request: it logs the address, clones it, sets a fixed objectID on the clone as a
 * created record would have, and calls back with the clone at once.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

namespace Fentaza.Framework
{
	public class PostCreatePlayerAddressCommandMock : Command
	{
		[Inject]
		public TTAddressModel playerAddress { get; set; }

		[Inject]
		public Action<TTAddressModel> callback { get; set; }
		
		public override void Execute()
		{
			Debug.Log(string.Format("Create Player Address : {0}", playerAddress.ToString()));
			
			TTAddressModel address = playerAddress.Clone();
			
			address.objectID = "123123123";
			
			if (callback != null) callback(address);
		}
	}
}
