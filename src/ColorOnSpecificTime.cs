/*
 * Tints this object's SpriteRenderer to match DayTimeController's day or night state. Start
 * applies the current state's color with a zero-length tween. It then registers OnNight and OnDay
 * so later changes tween over the duration the controller passes; OnDestroy unregisters them. Each
 * tween starts from the renderer's current color.
 */
using UnityEngine;

public class ColorOnSpecificTime : MonoBehaviour {
  public Color dayColor = Color.white;
  public Color nightColor = Color.white;

  void Start() {
    if (DayTimeController.Instance.State == DayTimeController.DayState.Day) {
      OnDay(0f);
    } else {
      OnNight(0f);
    }
    DayTimeController.Instance.AddListener(OnNight, OnDay);
  }

  void OnNight(float t) {
    Color startColor = ((SpriteRenderer) renderer).color;
    Color endColor = nightColor;

    Tween.Color((SpriteRenderer) renderer)
      .SetStartValue(startColor)
      .SetEndValue(endColor)
      .SetDuration(t).SetAutoCleanup(true).Play();
  }

  void OnDay(float t) {
    Color startColor = ((SpriteRenderer) renderer).color;
    Color endColor = dayColor;

    Tween.Color((SpriteRenderer) renderer)
      .SetStartValue(startColor)
      .SetEndValue(endColor)
      .SetDuration(t).SetAutoCleanup(true).Play();
  }

  void OnDestroy() {
    DayTimeController.Instance.RemoveListener(OnNight, OnDay);
  }
}
