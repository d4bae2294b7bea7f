/*
 * Forwards analytics to the GameAnalytics SDK as design, business, progression and error events.
 * LogEvent turns a parameter dictionary into one design event per numeric or boolean parameter.
 * Each event name carries the last non-numeric value as a prefix to the key. Business events
 * convert currency symbols to codes and also send a Google Play business event. The singleton
 * persists across scenes, and Awake destroys duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameAnalyticsManager : AnalyticsInterface {


	static GameAnalyticsManager _instance;
	
	public static GameAnalyticsManager Instance{
		get{
			if (_instance == null) {
				_instance = (GameAnalyticsManager) FindObjectOfType(typeof(GameAnalyticsManager));
			}
			return _instance;
		}
	}
	
	void Awake() {  
		if (_instance == null) {
			DontDestroyOnLoad(this.gameObject);
			_instance = this;
		}else if(_instance != this){ 
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// The first loop leaves val holding the last value that parses as neither float nor bool.
	/// Example: "Play" with {"level":"5","mode":"hard","won":"true"} gives "Play::hard:level" = 5
	/// and "Play::hard:won" = 1, the double colon coming from the empty levelNumber.
	/// </summary>
	public override void LogEvent (string eventName, Dictionary<string, string> parameters){
		if(parameters != null){
			float f = 0;
			bool parsed = false;
			string val = string.Empty;
			string levelNumber = string.Empty;
			bool b = false;
			foreach(KeyValuePair<string, string> parameter in parameters){
				parsed = Single.TryParse(parameter.Value, out f);
				if(!parsed){
					parsed = Boolean.TryParse(parameter.Value, out b);
					if(!parsed){
						val = parameter.Value;
					}
				}
			}
			// Share:Phrase events send a single design event with value 1, whatever parameters
			// were passed.
			if(eventName.Contains("Share:Phrase")){
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, 1);
			}  else {
				foreach(KeyValuePair<string, string> parameter in parameters){
					// Booleans become "1" or "0" because the design event value must convert to a
					// float.
					if(Single.TryParse(parameter.Value, out f) || Boolean.TryParse(parameter.Value, out b)){
						string value = parameter.Value;
						if(Boolean.TryParse(parameter.Value, out b)){
							value = b ? "1" : "0";
						}
						GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName + ":" + (!string.IsNullOrEmpty(val) ? levelNumber + ":" : string.Empty) + 
						                                              (!string.IsNullOrEmpty(val) ? val + ":" : string.Empty) + parameter.Key, System.Convert.ToSingle(value));
					}
				}
			}      		
		} else {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);		
		}
	}

	/// <summary>
	/// Skipped unless name and currency are non-empty and the amount is non-zero. It sends a
	/// business event with the converted currency, then the Google Play one.
	/// </summary>
	public override void GA_BusinessEvent(string eventName, string currency, int amount, string itemType = "Purchase", string cartType = "Shop", string receipt = null, string signature = null) {
		if(!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(currency)
		   && amount != 0)
		{
			GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(CheckCurrency(currency), amount, eventName, eventName, cartType);
			GA_BusinessEventWithValidation(eventName, currency, amount, itemType, cartType, receipt, signature);	
		}
		
	}
	
	public void GA_BusinessEventWithValidation(string eventName, string currency, int amount, string itemType = "Purchase", string cartType = "Shop", string receipt = null, string signature = null) {			
		// Receives the raw currency string, not the code that CheckCurrency produces.
		GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, eventName, cartType, receipt, signature);		
	}

	/// <summary>
	/// Symbol-to-code map, filled on first use by CheckCurrency.
	/// </summary>
	Dictionary<string, string> currencySign = new Dictionary<string, string>();
	/// <summary>
	/// Example: "€" returns "EUR", while "EUR" or any unknown symbol is returned unchanged.
	/// </summary>
	private string CheckCurrency(string currency){
		if(currencySign.Count == 0){
			InicialiceCurrency();
		}
		if( currencySign.ContainsKey(currency)){
			return currencySign[currency];
		}
		return currency;
	}

	private void InicialiceCurrency(){
		currencySign.Add("$", "USD");
		currencySign.Add("¥", "JPY");
		currencySign.Add("€", "EUR");
		currencySign.Add("£", "GBP");
	}
	
	public void SubmitProgressEvent(int levelId, GameAnalyticsSDK.GA_Progression.GAProgressionStatus status, int point){
		// "D3" zero-pads the level id, so 7 becomes "007".
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(status, levelId.ToString("D3"), point);
	}
	
	public void SubmitErrorEvent(GameAnalyticsSDK.GA_Error.GAErrorSeverity severety, string message){
		// Empty or null messages are dropped without sending anything.
		if(string.IsNullOrEmpty(message)){
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewErrorEvent(severety, message);
	}
	
}
