/*
 * Shows a stamina value as a UI bar and passes stun and failed-dash events on to inspector
 * UnityEvents. Start binds to the assigned Stamina, or to the Stamina and PlayerBody of the player
 * found in the current scene. Update then picks colours and a fill level from the stamina state
 * every frame. SetFill turns a 0–1 value into one of three visual forms, and SetFrameColor tints
 * the frame plus any extra frame images. With scaleWithSize on, the frame width follows maximum
 * stamina through RefreshSize.
 */
using System;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Combat
{
  public class StaminaBar : MonoBehaviour
  {
    [SerializeField]
    private UnityEvent NoStaminaDash;

    [SerializeField]
    private UnityEvent Stunned;

    [SerializeField]
    private UnityEvent Unstunned;

    [SerializeField]
    private Image barMask;

    [SerializeField]
    private Image bar;

    public enum FillMode
    {
      ImageFill,
      ImageSize,
      MoveMask
    }

    [SerializeField]
    private FillMode fillMode;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Image[] extraFrameImgs;

    [SerializeField]
    private RectTransform barSizeRef;

    [SerializeField]
    private Stamina stamina;

    [SerializeField]
    private float moveMaskBorder;

    [SerializeField]
    private bool scaleWithSize;

    [SerializeField]
    private float frameSizePerStamina = 0.61f;

    private Color frameColor;

    private Color barColor;

    [SerializeField]
    private Color stunColor = Color.red;

    [SerializeField]
    private Color infiniteColor = Color.yellow;

    private Vector2 fullSize;
    private PlayerBody playerBody;
    private Vector2 barStart;

    private void Start()
    {
      // Only this branch sets playerBody. So the no-stamina dash relay exists only for the scene
      // player, and OnDestroy skips removing it otherwise.
      if (this.stamina == null)
      {
        PlayerCharacter sceneComponent = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
        this.playerBody = sceneComponent.GetComponent<PlayerBody>();
        this.stamina = sceneComponent.GetComponent<Stamina>();
        this.playerBody.triggers.TriedDashWithNoStamina.AddListener(OnNoStaminaDash);
      }
      this.stamina.StunChanged += StunChanged;
      this.frameColor = this.frame?.color ?? Color.white;
      this.barColor = this.bar.color;
      // The starting full width comes from sizeDelta. RefreshSize later overwrites it with the
      // rect's actual size.
      this.fullSize = this.bar.rectTransform.sizeDelta;
      if ((UnityEngine.Object) this.bar != (UnityEngine.Object) null)
        this.barStart = this.bar.rectTransform.anchoredPosition;
      if (!this.scaleWithSize)
        return;
      this.stamina.MaxChanged += RefreshSize;
      this.RefreshSize(this.stamina);
    }

    private void RefreshSize(Stamina stamina)
    {
      // Frame width is Max times frameSizePerStamina, so a Max of 100 gives 61 units. fullSize is
      // read again so that SetFill works from the bar's width after the resize.
      this.frame.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, stamina.Max * this.frameSizePerStamina);
      this.fullSize = this.bar.rectTransform.rect.size;
    }

    private void OnNoStaminaDash()
    {
      UnityEvent noStaminaDash = this.NoStaminaDash;
      if (noStaminaDash == null)
        return;
      noStaminaDash.Invoke();
    }

    private void StunChanged(bool stunned)
    {
      if (stunned)
      {
        UnityEvent stunned1 = this.Stunned;
        if (stunned1 == null)
          return;
        stunned1.Invoke();
      }
      else
      {
        UnityEvent unstunned = this.Unstunned;
        if (unstunned == null)
          return;
        unstunned.Invoke();
      }
    }

    private void OnDestroy()
    {
      this.stamina.StunChanged -= StunChanged;
      if (this.playerBody == null)
        return;
      this.playerBody.triggers.TriedDashWithNoStamina.RemoveListener(OnNoStaminaDash);
    }

    private void Update()
    {
      if (!this.stamina.IsStunned)
      {
        this.bar.color = this.barColor;
        if (this.stamina.IsOnInfiniteMode)
        {
          this.bar.color = this.infiniteColor;
          this.SetFrameColor(this.frameColor);
          this.SetFill(this.stamina.Fill);
        }
        else
        {
          this.SetFrameColor(this.frameColor);
          this.SetFill(this.stamina.Fill);
        }
      }
      else
      {
        // While stunned, the bar shows StunAlpha instead of stamina. Once StunAlpha reaches 0, the
        // bar returns to its normal colour, but the frame keeps the stun colour until the stun
        // ends.
        this.SetFill(this.stamina.StunAlpha);
        if (this.stamina.StunAlpha > 0f)
        {
          this.bar.color = this.stunColor;
          this.SetFrameColor(this.stunColor);
        }
        else
        {
          this.bar.color = this.barColor;
          this.SetFrameColor(this.stunColor);
        }
      }
    }

    private void SetFrameColor(Color color)
    {
      if ((UnityEngine.Object) this.frame != (UnityEngine.Object) null)
        this.frame.color = color;
      foreach (Graphic extraFrameImg in this.extraFrameImgs)
        extraFrameImg.color = color;
    }

    private void SetFill(float fill)
    {
      switch (this.fillMode)
      {
        case FillMode.ImageFill:
          this.bar.fillAmount = fill;
          break;
        case FillMode.ImageSize:
          // Width becomes fullSize.x times fill, e.g. 200 * 0.25 = 50.
          this.bar.rectTransform.sizeDelta = this.fullSize.WithX(this.fullSize.x * fill);
          break;
        case FillMode.MoveMask:
          // Lerp clamps fill to 0–1, and the bar slides left by (1 - fill) of its width minus
          // moveMaskBorder. With width 200, border 10 and fill 0.25 it moves 0.75 * 190 = 142.5
          // units; at fill 1 it stays at barStart.
          this.bar.rectTransform.anchoredPosition = this.barStart - Mathf.Lerp(1f, 0.0f, fill) * Vector2.right * (this.fullSize.x - this.moveMaskBorder);
          break;
        default:
          throw new NotImplementedException();
      }
    }
  }
}
