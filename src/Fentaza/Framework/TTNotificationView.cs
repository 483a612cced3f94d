/*
 * Relays clicks from the notification screen's toolbar, navigation header, scroll view and retry
 * button out through its own signals, and offers methods and setters that fill or clear the list
 * and show the loading or retry state. Child components are looked up once in Awake. Listeners are
 * attached in OnEnable and detached in OnDisable, so each enabled period holds one subscription
 * per source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fentaza.Framework
{
	public class TTNotificationView : TTView 
	{
		UIToolbar toolbar;
		UINavigationHeader navigationHeader;
		UINotificationScrollView scrollView;
		GameObject loading;
		Button retry;
		
		public strange.extensions.signal.impl.Signal<string> OnToolbarButtonSelected = new strange.extensions.signal.impl.Signal<string>();
		public strange.extensions.signal.impl.Signal OnBackButtonClicked = new strange.extensions.signal.impl.Signal();
		public strange.extensions.signal.impl.Signal<TTNotificationItemModel, SubButtonAction> OnSubActionButtonClicked = new strange.extensions.signal.impl.Signal<TTNotificationItemModel, SubButtonAction>();
		public strange.extensions.signal.impl.Signal OnRetryClick = new strange.extensions.signal.impl.Signal();
		
		protected override void Awake()
		{
			base.Awake();
			toolbar = GetComponentInChildren<UIToolbar>();
			navigationHeader = GetComponentInChildren<UINavigationHeader>();
			scrollView = GetComponentInChildren<UINotificationScrollView>();
			// The children must be named exactly "Loading" and "Retry"; if either is missing, Find
			// returns null and the lookup throws.
			loading = transform.Find("Loading").gameObject;
			retry = transform.Find("Retry").GetComponent<Button>();
		}
		
		void OnEnable()
		{
			toolbar.OnToolbarButtonSelectedName += OnToolbarSelected;
			navigationHeader.OnBackButtonClick += OnNavigationBackClicked;
			scrollView.OnSubbuttonActionClick += OnSubbuttonActionClick;
			retry.onClick.AddListener(OnRetry);
		}

		void OnDisable()
		{
			toolbar.OnToolbarButtonSelectedName -= OnToolbarSelected;
			navigationHeader.OnBackButtonClick -= OnNavigationBackClicked;
			scrollView.OnSubbuttonActionClick -= OnSubbuttonActionClick;
			retry.onClick.RemoveListener(OnRetry);
		}

		private void OnToolbarSelected(string toolbarButtonName)
		{
			OnToolbarButtonSelected.Dispatch(toolbarButtonName);
		}
		
		private void OnNavigationBackClicked()
		{
			OnBackButtonClicked.Dispatch();
		}
		
		private void OnSubbuttonActionClick(TTNotificationItemModel model, SubButtonAction action)
		{
			OnSubActionButtonClicked.Dispatch(model, action);
		}
		
		/// <summary>
		/// Logs each item, then hands the whole list to the scroll view.
		/// </summary>
		public void RefreshScrollViewContent(List<TTNotificationItemModel> itemModels)
		{
			foreach (TTNotificationItemModel item in itemModels)
			{
				Debug.Log(item);
			}
			scrollView.RefreshScrollViewContent(itemModels);
		}
		
		public void RemoveItem(TTNotificationItemModel itemModel)
		{
			scrollView.RemoveItem(itemModel);
		}
		
		public void ClearItems()
		{
			scrollView.ClearItems();
		}
		
		private void OnRetry()
		{
			OnRetryClick.Dispatch();
		}
		
		public bool IsLoading
		{
			// Setting either true or false clears the list, so showing the spinner and hiding it
			// both empty the scroll view.
			set { loading.SetActive(value);  scrollView.ClearItems(); } 
		}
		
		public bool IsFailRequest
		{
			set { retry.gameObject.SetActive(value); }
		}
	}	
}
