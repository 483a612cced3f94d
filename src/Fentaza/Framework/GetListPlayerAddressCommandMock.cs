/*
 * Fills the player profile's address list from the JSON text asset "address list mock" in
 * Resources rather than from the server, then reports success. Everything runs at once, so no
 * Retain or Release is needed.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;
using System.Collections.Generic;

namespace Fentaza.Framework
{
	public class GetListPlayerAddressCommandMock : Command
	{
		[Inject]
		public ITTPlayerProfile playerProfile { get; set; }

		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			Debug.Log("Get Player Address List");
			
			TextAsset jsonMock = Resources.Load("address list mock") as TextAsset;
			
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(jsonMock.text);
			
			List<TTAddressModel> addresses = new List<TTAddressModel>();
			for (int i = 0; i < jsonData.Count; i++) 
			{
				TTAddressModel address = new TTAddressModel(jsonData[i]);
				
				addresses.Add(address);
			}
			
			playerProfile.Addresses = addresses;
			
			if (callback != null) callback(true);
		}
	}
}
