// A class of the publisher's SDK: the inbox list; it keeps the items shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Framework
{
	public class UINotificationScrollView : MonoBehaviour
	{
		public event Action<TTNotificationItemModel, SubButtonAction> OnSubbuttonActionClick;
		public readonly List<TTNotificationItemModel> items = new List<TTNotificationItemModel>();

		public void RefreshScrollViewContent(List<TTNotificationItemModel> itemModels)
		{
			items.Clear();
			items.AddRange(itemModels);
		}

		public void RemoveItem(TTNotificationItemModel itemModel) { items.Remove(itemModel); }

		public void ClearItems() { items.Clear(); }
	}
}
