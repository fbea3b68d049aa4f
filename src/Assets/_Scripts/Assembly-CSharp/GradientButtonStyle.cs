/*
 * Supplies layout and color presets for gradient buttons. GetStyle builds a size preset whose four
 * state entries come from GetStateValues, and GetPadding maps a padding type to a RectOffset.
 * Every call creates new objects, so a caller can change the result without affecting other
 * buttons. Each state pairs a font and separator color with a start and end color for every
 * gradient color.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GradientButtonStyle
{
	/// <summary>
	/// Per-state appearance: text color, separator color and one gradient for each button color.
	/// </summary>
	[Serializable]
	public class StateDependentValues
	{
		public Color FontColor;

		public Color SeparatorColor;

		/// <summary>
		/// Unity's serializer skips Dictionary fields, so this map is filled only by code such as
		/// GetStateValues, not from the Inspector.
		/// </summary>
		public Dictionary<GradientButton.GradientButtonColor, ButtonGradient> Colors;
	}

	/// <summary>
	/// The two endpoint colors of a button's gradient.
	/// </summary>
	[Serializable]
	public class ButtonGradient
	{
		public Color StartColor;

		public Color EndColor;
	}

	public enum PanelPaddingType
	{
		NARROW,
		MEDIUM,
		WIDE
	}

	/// <summary>
	/// Font settings for one side panel of the button, including a best-fit size range.
	/// </summary>
	[Serializable]
	public class PanelData
	{
		public int FontSize;

		public FontStyle FontStyle;

		public bool BestFit;

		public int BestFitMin;

		public int BestFitMax;
	}

	public float Height;

	public float OnClickMovement;

	public float LeftPanelSpacing;

	public PanelData LeftPanelData;

	public PanelData RightPanelData;

	public StateDependentValues NormalState;

	public StateDependentValues HighlightedState;

	public StateDependentValues PressedState;

	public StateDependentValues DisabledState;

	/// <summary>
	/// Both sizes share a -4 click movement and 8 left-panel spacing and differ only in height and
	/// font size. SMALL is 45 high with font 22, and LARGE is 55 high with font 26. Each panel's
	/// best-fit range runs from 2 up to its font size.
	/// </summary>
	public static GradientButtonStyle GetStyle(GradientButton.GradientButtonStyleType type)
	{
		switch (type)
		{
			case GradientButton.GradientButtonStyleType.SMALL:
				return new GradientButtonStyle
				{
					Height = 45f,
					OnClickMovement = -4f,
					LeftPanelSpacing = 8f,
					LeftPanelData = new PanelData
					{
						FontSize = 22,
						BestFit = true,
						BestFitMin = 2,
						BestFitMax = 22
					},
					RightPanelData = new PanelData
					{
						FontSize = 22,
						BestFit = true,
						BestFitMin = 2,
						BestFitMax = 22
					},
					NormalState = GetStateValues(BaseButton.ButtonState.NORMAL),
					HighlightedState = GetStateValues(BaseButton.ButtonState.HIGHLIGHTED),
					PressedState = GetStateValues(BaseButton.ButtonState.PRESSED),
					DisabledState = GetStateValues(BaseButton.ButtonState.DISABLED)
				};
			case GradientButton.GradientButtonStyleType.LARGE:
				return new GradientButtonStyle
				{
					Height = 55f,
					OnClickMovement = -4f,
					LeftPanelSpacing = 8f,
					LeftPanelData = new PanelData
					{
						FontSize = 26,
						BestFit = true,
						BestFitMin = 2,
						BestFitMax = 26
					},
					RightPanelData = new PanelData
					{
						FontSize = 26,
						BestFit = true,
						BestFitMin = 2,
						BestFitMax = 26
					},
					NormalState = GetStateValues(BaseButton.ButtonState.NORMAL),
					HighlightedState = GetStateValues(BaseButton.ButtonState.HIGHLIGHTED),
					PressedState = GetStateValues(BaseButton.ButtonState.PRESSED),
					DisabledState = GetStateValues(BaseButton.ButtonState.DISABLED)
				};
			// Any other type yields an empty style: zero height with null panel data and states,
			// so code reading it must cope with null.
			default:
				return new GradientButtonStyle();
		}
	}

	/// <summary>
	/// Builds a fresh StateDependentValues for one state; each call allocates new dictionaries and
	/// gradients.
	/// </summary>
	private static StateDependentValues GetStateValues(BaseButton.ButtonState state)
	{
		// Active text uses an opaque dark color, and active separators use the same color at alpha
		// 76 of 255, about 30 percent.
		Color32 fontActiveColor = new Color32(28, 47, 76, byte.MaxValue);
		// Disabled colors are written as Color and stored as Color32, so their alpha is quantized
		// to 8 bits.
		Color32 fontDisabledColor = new Color(1f, 1f, 1f, 0.3f);
		Color32 separatorActiveColor = new Color32(28, 47, 76, 76);
		Color32 separatorDisabledColor = new Color(1f, 1f, 1f, 0.1f);
		switch (state)
		{
			case BaseButton.ButtonState.NORMAL:
				return new StateDependentValues
				{
					FontColor = fontActiveColor,
					SeparatorColor = separatorActiveColor,
					Colors = new Dictionary<GradientButton.GradientButtonColor, ButtonGradient>
					{
						{
							GradientButton.GradientButtonColor.GREEN,
							new ButtonGradient
							{
								StartColor = new Color32(132, 186, 69, byte.MaxValue),
								EndColor = new Color32(164, 230, 87, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.BLUE,
							new ButtonGradient
							{
								StartColor = new Color32(35, 187, 192, byte.MaxValue),
								EndColor = new Color32(42, 228, 234, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.GOLD,
							new ButtonGradient
							{
								StartColor = new Color32(202, 164, 39, byte.MaxValue),
								EndColor = new Color32(212, 182, 42, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.GRAY,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, byte.MaxValue),
								EndColor = new Color32(134, 143, 153, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.RED,
							new ButtonGradient
							{
								StartColor = new Color32(214, 68, 68, byte.MaxValue),
								EndColor = new Color32(byte.MaxValue, 82, 82, byte.MaxValue)
							}
						}
					}
				};
			// Hover and press share one table whose gradients are brighter than NORMAL's; for
			// example, green starts at 150,207,78 against 132,186,69.
			case BaseButton.ButtonState.HIGHLIGHTED:
			case BaseButton.ButtonState.PRESSED:
				return new StateDependentValues
				{
					FontColor = fontActiveColor,
					SeparatorColor = separatorActiveColor,
					Colors = new Dictionary<GradientButton.GradientButtonColor, ButtonGradient>
					{
						{
							GradientButton.GradientButtonColor.GREEN,
							new ButtonGradient
							{
								StartColor = new Color32(150, 207, 78, byte.MaxValue),
								EndColor = new Color32(184, 242, 98, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.BLUE,
							new ButtonGradient
							{
								StartColor = new Color32(41, 213, 218, byte.MaxValue),
								EndColor = new Color32(48, 242, 246, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.GOLD,
							new ButtonGradient
							{
								StartColor = new Color32(221, 185, 44, byte.MaxValue),
								EndColor = new Color32(229, 203, 48, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.GRAY,
							new ButtonGradient
							{
								StartColor = new Color32(112, 127, 134, byte.MaxValue),
								EndColor = new Color32(152, 162, 173, byte.MaxValue)
							}
						},
						{
							GradientButton.GradientButtonColor.RED,
							new ButtonGradient
							{
								StartColor = new Color32(231, 77, 77, byte.MaxValue),
								EndColor = new Color32(byte.MaxValue, 93, 93, byte.MaxValue)
							}
						}
					}
				};
			// Disabled ignores the color choice. Every entry is NORMAL's GRAY gradient at alpha
			// 76, about 30 percent, with faded white text and separators.
			case BaseButton.ButtonState.DISABLED:
				return new StateDependentValues
				{
					FontColor = fontDisabledColor,
					SeparatorColor = separatorDisabledColor,
					Colors = new Dictionary<GradientButton.GradientButtonColor, ButtonGradient>
					{
						{
							GradientButton.GradientButtonColor.GREEN,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, 76),
								EndColor = new Color32(134, 143, 153, 76)
							}
						},
						{
							GradientButton.GradientButtonColor.BLUE,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, 76),
								EndColor = new Color32(134, 143, 153, 76)
							}
						},
						{
							GradientButton.GradientButtonColor.GOLD,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, 76),
								EndColor = new Color32(134, 143, 153, 76)
							}
						},
						{
							GradientButton.GradientButtonColor.GRAY,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, 76),
								EndColor = new Color32(134, 143, 153, 76)
							}
						},
						{
							GradientButton.GradientButtonColor.RED,
							new ButtonGradient
							{
								StartColor = new Color32(98, 111, 117, 76),
								EndColor = new Color32(134, 143, 153, 76)
							}
						}
					}
				};
			// GetStyle only requests the four states handled above.
			default:
				return null;
		}
	}

	/// <summary>
	/// RectOffset takes left, right, top and bottom, so the types differ only in horizontal
	/// padding: 8, 12 or 16 on each side, with 4 above and below.
	/// </summary>
	public static RectOffset GetPadding(PanelPaddingType type)
	{
		switch (type)
		{
			case PanelPaddingType.MEDIUM:
				return new RectOffset(12, 12, 4, 4);
			case PanelPaddingType.WIDE:
				return new RectOffset(16, 16, 4, 4);
			// NARROW and any undefined value fall through to 8 px sides.
			default:
				return new RectOffset(8, 8, 4, 4);
		}
	}
}
