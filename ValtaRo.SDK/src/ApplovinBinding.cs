/*
 * Static facade for ad calls. Each public method forwards its argument unchanged to a matching
 * private static method: initialize with a key, load and show interstitials and videos, and set
 * user consent.
 */
using UnityEngine;

public class ApplovinBinding : MonoBehaviour {
	private static void _ALInitialize(string key){
		}
	private static void _ALLoadInterstitial(){
		}
	private static void _ALShowInterstitial(){
		}
	private static void _ALLoadVideo(){
		}
	private static void _ALShowVideo(){
		}
	private static void _ALSetUserConsent(bool consent){
		}
	private static void _showSdkVersionApplovin(){
		}
	/// <summary>
	/// The key is passed through as given, with no check for null or empty.
	/// </summary>
	public static void Initialize(string key){
		_ALInitialize(key);}
	public static void LoadInterstitial(){
		_ALLoadInterstitial();}
	public static void ShowInterstitial(){
		_ALShowInterstitial();}
	public static void LoadVideo(){
		_ALLoadVideo();}
	public static void ShowVideo(){
		_ALShowVideo();}
  public static void SetUserConsent(bool consent){
    _ALSetUserConsent(consent);}
  public static void showSdkVersion(){
    }
}
