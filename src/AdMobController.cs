using GoogleMobileAds.Api;
using ru.evrevex.logic;
using System;

using UnityEngine;
using System.Collections;
using ru.evrevex.durak;
using UnityEngine.UI;

/// <summary>
/// AdMob interstitials. Showing goes through AdMediator, and a failed load is retried after a
/// pause.
/// </summary>
public class AdMobController : AssignerBase, IAssigner
{
    
    private InterstitialAd interstitial;                                            // Переменная где будут храниться данные для показа рекламы , сделанны мы это для того что бы прогружать раньше что бы показать быстрее
    private bool pauseBeforeLoadRunning;

    public override void _Start()
    {
        base._Start();
        AdMediator.initAdNetworks();
    }

    private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("Interstitial event: AdFailedToLoad: " + e.Message);
        MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("AdsError").SetEventAction("AdFailedToLoad "+e.Message).SetEventLabel("AdFailedToLoad "+e.Message));
        // Every load failure asks for a retry, and the guard inside PauseBeforeLoad keeps them to
        // one pending retry.
        StartCoroutine(PauseBeforeLoad());
    }

    private IEnumerator PauseBeforeLoad()
    {
        if (!pauseBeforeLoadRunning)
        {
            // Set before the wait, so failures during the 20 seconds do not start a second reload.
            pauseBeforeLoadRunning = true;
            yield return new WaitForSeconds(20);
            Load();
            pauseBeforeLoadRunning = false;
        }
    }

    private void HandleAdClosed(object sender, EventArgs e)                                          // Описани при закрытии рекламы
    {
        
        // The closed ad is destroyed, so a new "on_load_interstitial" is needed before the next
        // load.
        DestroyAds();                                                               // Уничтожить рекламу
        SendActiveLogic(new object[] { "end_interstitial_showed", null });
    }

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)                                                    // Какие глобальные команды прослушиваю
        {
            case "on_load_interstitial":                                           // Загрузить рекламу
                // InitAds must run before Load, because Load dereferences interstitial without a
                // null check.
                InitAds();
                Load();                                                            // Вызов функции загрузки рекламы
                break;
            case "on_show_interstitial":                                           // Показать рекламу
                AdMediator.showInterstitial();
                // Sent right after the show call, without waiting for the ad to close.
                SendActiveLogic(new object[] { "end_interstitial_showed", null });
                break;
        }
    }
    
    private void InitAds()                                                         // Инит рекламы
    {
        if (interstitial != null)
        {
            // The old instance's handlers are removed first so its callbacks cannot fire alongside
            // the new one.
            DestroyAds();                                                          // если был инит то уничтожаем рекламу 
        }

        interstitial = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");    // создаем рекламу с указанием блока

        interstitial.OnAdClosed += HandleAdClosed;                                 // Подписываемся на действия обработчика при закрытии рекламы 
        interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;                     // Подписываемся на действия обработчика при ошибки в загрузке рекламы
    }
    
    private void DestroyAds()                                                      // Уничтожени рекламы
    {
        if (interstitial != null)
        {
            interstitial.OnAdClosed -= HandleAdClosed;                             // Отписываемся от обработчика при закрытии рекламы
            interstitial.OnAdFailedToLoad -= HandleAdFailedToLoad;                 // Отписываемся от обработчика при ошибки в загрузке рекламы
            interstitial.Destroy();                                                // Сама команда на уничтожения рекламы
            interstitial = null;                                                   // Обнуляем 

        }
    }

    private void Load()                                                            // Загрузка рекламы
    {
        if (!interstitial.IsLoaded())                                              // Если она не прогружена то делаем это
        {
            AdRequest request = new AdRequest.Builder().Build();                   // переменная которая создает запрос на показ рекламы
            interstitial.LoadAd(request);                                          // отправляем запрос рекламы
        }

    }

    private void Show()                                                            // показ рекламы 
    {
        if (interstitial != null && interstitial.IsLoaded() && PlayerPrefs.GetInt("ads_disable",0) == 0)
        {
            MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Ads").SetEventAction("Show Interstitial").SetEventLabel("Admob"));
            interstitial.Show();                                                   // если реклама существует и загрузка завершена то показываем рекламу
        }
        else
        {
            DestroyAds();
            if (PlayerPrefs.GetInt("ads_disable", 0) == 0)
            {
                SendEvent(new LogicEventArgs("on_show_unity_interstitial"));
            }
            else
            {
                SendActiveLogic(new object[] { "end_interstitial_not_loaded", null });
            }
        }
    }
}
