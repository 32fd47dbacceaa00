/*
 * Tracks the bet or raise amount for two sliders and writes it to the visible labels. Init sets
 * the bounds, step and starting amount. SetData maps a slider fraction to a stepped amount, and
 * SetValue nudges the amount by a fixed delta and moves the active slider to match. Both report
 * through OnMaxAmount whether the amount has reached the maximum. The viewer labels can replace
 * the amount labels with free text until DisableViverText restores them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderDataController : Singleton<SliderDataController> {

    public Text meshRase;
    public Text viewerMeshRase;
    public Text meshBet;
    public Text viewerMeshBet;

    public decimal amount;

    private decimal maxAmount;
    private decimal minAmount;
    private decimal previosValue;
    /// <summary>
    /// Half the small bet, set by Init; Clamp snaps amounts down to multiples of it.
    /// </summary>
    private decimal changeValueStep;

    /// <summary>
    /// Decides which slider SetValue moves and how Init and SetValue refresh the bounds.
    /// </summary>
    private SliderState sliderState;

    public Slider betSlider;
    public Slider raseSlider;

    public Action<bool> OnMaxAmount;
    /// <summary>
    /// Эта банка костыль:) когда есть апгрейд и данные меняются на другие, мы блочим обновление, потому что сама нажимаешь на кнопку и кнопка показывает другие данные, а ползунок не меняет значения.
    /// </summary>
    public bool blockSliderUpdateData;
	
    public void SetSliderState(SliderState state)
    {
        sliderState = state;
    }

    public void Init() {
        DisableViverText();
        // In Raise mode the minimum set by SetMinAmount is kept and falls back to the small bet
        // only while it is still zero, and the maximum is left to SetMaxAmount. In any other mode
        // the minimum is the small bet and the maximum is the player's stack.
        if (sliderState == SliderState.Raise)
        {
            if (minAmount == 0) {
                minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            }
        }
        else
        {
            minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
            {
                maxAmount = SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack();
            }
        }

        
        amount = minAmount;
        changeValueStep = Singleton<PlayerHolder>.Instance.gameInfo.smallBet /2;

        meshRase.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
        meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
    }

    public void SetMinAmount(decimal amount) {
        minAmount = amount;
    }

    public void SetMaxAmount(decimal amount) {
        maxAmount = amount + SingletonCustom<RoomGameManager>.Instance.playerController.GetShapeData();
    }

    public void SetData(float percent) {
        if (!blockSliderUpdateData)
        {
            // Example: with min 10, max 100 and a small bet of 10, the step is 5. A fraction of
            // 0.33 gives 39.7, which Clamp turns into 35.
            amount =  Clamp(minAmount + (maxAmount - minAmount) * (decimal)percent);
            meshRase.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
            meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
            // A fraction of 1 gives exactly maxAmount, which Clamp passes through without
            // rounding, so the handler receives true.
            if (amount == maxAmount)
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount.Invoke(true);
                }
            }
            else
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount.Invoke(false);
                }
            }
        }
        else
        {
            // This call only clears the flag set by SetValue, so the first SetData after a nudge
            // leaves the amount untouched.
            Singleton<SliderDataController>.Instance.blockSliderUpdateData = false;
        }
    }

    public void SetValue(decimal value)
    {

        // A step that would leave the range is ignored, and the check uses the bounds from before
        // this call refreshes them.
        if (amount + value < minAmount || amount + value > maxAmount)
        {
            return;
        }
        amount += value;

        if (sliderState == SliderState.Raise)
        {
            if (minAmount == 0)
            {
                minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            }
        }
        else
        {
            minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
            {
                maxAmount = SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack();
            }
        }

        meshRase.text =  Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
        meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
        if (amount == maxAmount)
        {
            if (OnMaxAmount != null)
            {
                OnMaxAmount.Invoke(true);
            }
        }
        else
        {
            if (OnMaxAmount != null)
            {
                OnMaxAmount.Invoke(false);
            }
        }

        blockSliderUpdateData = true;
        if (sliderState == SliderState.Raise)
        {
            // The slider position is the amount's fraction of the range: with min 10, max 100 and
            // an amount of 55, it becomes 0.5.
            raseSlider.value = (float)((amount - minAmount) / (maxAmount - minAmount));
        }
        else
        {
            betSlider.value = (float)((amount - minAmount) / (maxAmount - minAmount));
        }

    }
  

    /// <summary>
    /// Values at or below minAmount give minAmount, and a value equal to maxAmount passes through
    /// unchanged. Anything else is cut down to a multiple of changeValueStep.
    /// </summary>
    private decimal Clamp(decimal value) {
        if (value <= minAmount) {
            return minAmount;
        } else if (value == maxAmount) {
            return maxAmount;
        }
        // Truncates toward zero, so values between steps round down, but not below minAmount; a
        // step of zero throws here.
        int step = (int)(value / changeValueStep);
        return Math.Max(step * changeValueStep, minAmount);
    }

    /// <summary>
    /// Hides the amount labels and shows the same text on both viewer labels until DisableViverText
    /// swaps them back.
    /// </summary>
    public void SetViewerText(string text)
    {
        meshRase.transform.gameObject.SetActive(false);
        viewerMeshRase.transform.gameObject.SetActive(true);
        viewerMeshRase.text = text;


        meshBet.transform.gameObject.SetActive(false);
        viewerMeshBet.transform.gameObject.SetActive(true);
        viewerMeshBet.text = text;
        
    }

    /// <summary>
    /// Each label is null-checked, so any label that is not assigned is skipped.
    /// </summary>
    public void DisableViverText()
    {
        if (meshRase != null)
        {
            meshRase.transform.gameObject.SetActive(true);
        }
        if (viewerMeshRase != null)
        {
            viewerMeshRase.transform.gameObject.SetActive(false);
        }
        if (meshBet != null)
        {
            meshBet.transform.gameObject.SetActive(true);
        }
        if (viewerMeshBet != null)
        {
            viewerMeshBet.transform.gameObject.SetActive(false);
        }
    }
}
