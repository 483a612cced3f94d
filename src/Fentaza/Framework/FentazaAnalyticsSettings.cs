/*
 * Holds project-wide analytics configuration as a ScriptableObject asset, read through a lazily
 * loaded static instance. Static getters give the services the active provider, the Unity
 * Analytics id and the AppsFlyer dev key. The instance setters edit the asset and call DirtyEditor
 * only when a value actually changes.
 */
using UnityEngine;
using Fentaza;
namespace Fentaza.Framework
{
	public class FentazaAnalyticsSettings : ScriptableObject {
		private const string fentazaAnalyticsSettingsAssetName = "FentazaAnalyticsSettings";
		private const string fentazaAnalyticsSettingsPath = "Fentaza Configuration/Resources";
		private const string fentazaAnalyticsSettingsAssetExtension = ".asset";

		private static FentazaAnalyticsSettings _instance;
		[SerializeField] private AnalyticsProvider _activeAnalytics;
		[SerializeField] private string _unityAnalyticsProjectIDAndroid = string.Empty;
		[SerializeField] private string _unityAnalyticsProjectIDiOS = string.Empty;
		[SerializeField] private string _appsFlyerDevKey = string.Empty;

		/// <summary>
		/// Loads the asset named "FentazaAnalyticsSettings" from Resources on first use. If none is
		/// found, it uses an in-memory instance with empty ids and the default provider value
		/// instead.
		/// </summary>
		private static FentazaAnalyticsSettings Instance
		{
			get
			{
				if( _instance == null  ) 
				{
					_instance = Resources.Load(fentazaAnalyticsSettingsAssetName) as FentazaAnalyticsSettings;
					if(_instance	== null) 
					{
						_instance = ScriptableObject.CreateInstance<FentazaAnalyticsSettings>();
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// Always returns the Android project id; the iOS id is read only through
		/// UnityAnalyticsProjectIDiOS.
		/// </summary>
		public static string UnityAnalyticsID {
			get {
				return Instance._unityAnalyticsProjectIDAndroid;
			}
		}

		public static AnalyticsProvider ActiveAnalytics {
			get {
				return Instance._activeAnalytics;
			}
		}

		public static string AppsFlyerDevKey {
			get {
				return Instance._appsFlyerDevKey;
			}
		}
		/// <summary>
		/// Reads the static instance rather than this object, so on any other instance it can
		/// differ from what SetUnityAnalyticsProjectIDAndroid wrote.
		/// </summary>
		public string UnityAnalyticsProjectIDAndroid {
			get {
				return Instance._unityAnalyticsProjectIDAndroid;
			}
		}
		public string UnityAnalyticsProjectIDiOS {
			get {
				return Instance._unityAnalyticsProjectIDiOS;
			}
		}
		public AnalyticsProvider activeAnalyticsPlugin
		{
			get
			{
				return _activeAnalytics;
			}
			set
			{
				if( _activeAnalytics != value ) 
				{
					_activeAnalytics = value;
					DirtyEditor();
				}
			}
		}
		public void SetUnityAnalyticsProjectIDAndroid( string value ) 
		{
			if( _unityAnalyticsProjectIDAndroid != value ) 
			{
				_unityAnalyticsProjectIDAndroid = value;
				DirtyEditor();
			}
		}

		public void SetUnityAnalyticsProjectIDiOS( string value ) 
		{
			if( _unityAnalyticsProjectIDiOS != value ) 
			{
				_unityAnalyticsProjectIDiOS = value;
				DirtyEditor();
			}
		}

		public string AppsFlyerKey
		{
			get
			{
				return _appsFlyerDevKey;
			}
			set
			{
				if( _appsFlyerDevKey != value ) 
				{
					_appsFlyerDevKey = value;
					DirtyEditor();
				}
			}
		}

		private static void DirtyEditor() 
		{
		}
	}
}
