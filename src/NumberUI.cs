/*
 * Draws an integer as a row of digit images under this object's RectTransform, with an optional
 * sign image. Each property setter stores its value and calls RefreshNumber. RefreshNumber picks a
 * sprite set, fills the digit children starting from the ones digit, hides the unused ones and
 * positions the row according to Alignment. The NumberImage child is both the sign image and the
 * template that RefreshNumberDigits clones when Digits grows. Every other child counts as a digit
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

//**************************************
public class NumberUI : MonoBehaviour
{
	/// <summary>
	/// Sign image and clone template; RefreshNumber returns at once while it is null.
	/// </summary>
	[SerializeField]
	GameObject NumberImage;
	/// <summary>
	/// Each sprite list is indexed by digit value 0 to 9, and entries 10 and 11 are used for the
	/// sign image, so a list needs twelve entries once a sign can show.
	/// </summary>
	[SerializeField]
	List<Sprite> whiteBNumberSprites;
	[SerializeField]
	List<Sprite> italicBNumberSprites;
	[SerializeField]
	List<Sprite> redBNumberSprites;
	[SerializeField]
	List<Sprite> greenBNumberSprites;
	[SerializeField]
	List<Sprite> blackWNumberSprites;
	[SerializeField]
	List<Sprite> redWNumberSprites;
	[SerializeField]
	bool _visible = true;
	[SerializeField]
	int _number;
	/// <summary>
	/// Only the Digits setter recomputes this, as 10^Digits - 1; until that setter runs, the
	/// serialized value is used.
	/// </summary>
	[SerializeField]
	int maxNumber;
	[Range(0, 10), SerializeField]
	int _digits;
	/// <summary>
	/// Digit count the children were last built for. It starts at 0, so the first RefreshNumber
	/// with Digits above 0 builds them.
	/// </summary>
	int _oldDigits;
	[SerializeField]
	Vector2 _size = new Vector2(50.0f, 70.0f);
	[SerializeField]
	float _gap = 40;
	/// <summary>
	/// Distance from the highest digit to the sign image.
	/// </summary>
	[SerializeField]
	float _signGap = 30;

	public NUMBER_ALIGNMENT Alignment = NUMBER_ALIGNMENT.CENTER;
	[SerializeField]
	bool _zeroPad;
	public NUMBER_IMAGE ImageType;

	//-------------------------
	public bool Visible
	{
		set
		{
			if (_visible != value)
			{
				_visible = value;
				RefreshNumber();
			}
		}
		get { return _visible; }
	}
	//-------------------------
	// 数値
	public int Number
	{
		set
		{
			if (_number != value)
			{
				_number = value;
				RefreshNumber();
			}
		}
		get { return _number; }
	}
	//-------------------------
	// サイズ
	public Vector2 Size
	{
		set
		{
			_size = value;
			if (NumberImage != null)
			{
				RectTransform rt = NumberImage.GetComponent<RectTransform>();
				// The template and every digit slot are resized only when the template's size
				// differs from the new value. If the slot list has not been collected yet, it is
				// built first.
				if (rt.sizeDelta != _size)
				{
					Debug.Log("Size()");
					rt.sizeDelta = _size;
					if (NumberObjects == null)
						RefreshNumberObjects();
					foreach (GameObject obj in NumberObjects)
					{
						(obj.GetComponent<RectTransform>()).sizeDelta = _size;
					}
					RefreshNumber();
				}
			}
		}
		get { return _size; }
	}
	//-------------------------
	// 数値の間隔
	public float Gap
	{
		set
		{
			if (_gap != value)
			{
				_gap = value;
				RefreshNumber();
			}
		}
		get { return _gap; }
	}
	//-------------------------
	// 符号の間隔
	public float SignGap
	{
		set
		{
			if (_signGap != value)
			{
				_signGap = value;
				RefreshNumber();
			}
		}
		get { return _signGap; }
	}
	//-------------------------
	public int Digits
	{
		set
		{
			if (_digits != value)
			{
				_digits = value;
				setMaxNumber();
				RefreshNumberDigits();
			}
		}
		get { return _digits; }
	}
	//-------------------------
	public bool ZeroPad
	{
		set
		{
			// Unlike the other setters, this one refreshes even when the value is unchanged.
			_zeroPad = value;
			RefreshNumber();
		}
		get { return _zeroPad; }
	}

	//**************************************
	// 表示する最大値
	private void setMaxNumber()
	{
		// Example: Digits 3 gives 1000 - 1 = 999. Digits 0 gives 0, which turns off clamping and
		// the sign.
		int digit = Digits;
		maxNumber = 1;
		while(digit > 0)
		{
			maxNumber *= 10;
			digit--;
		}
		maxNumber--;
	}

	//**************************************
	// Editor から デバッグ用
	// かならず数値で更新すること
	private List<GameObject> NumberObjects;
	public void RefreshNumber()
	{
		if (NumberImage == null || Digits <= 0) return;

		// RefreshNumberDigits rebuilds the slots, updates _oldDigits and calls this method again,
		// so the recursion stops after one level. The rest of this call then redraws using the
		// rebuilt list.
		if (Digits != _oldDigits) RefreshNumberDigits();
		List<Sprite> Sprites;
		switch (ImageType)
		{
			case NUMBER_IMAGE.BLACK:
				Sprites = blackWNumberSprites;
				break;
			case NUMBER_IMAGE.RED:
				Sprites = redBNumberSprites;
				break;
			case NUMBER_IMAGE.RED2:
				Sprites = redWNumberSprites;
				break;
			case NUMBER_IMAGE.GREED:
				Sprites = greenBNumberSprites;
				break;
			case NUMBER_IMAGE.ITALIC:
				Sprites = italicBNumberSprites;
				break;
			default:
			case NUMBER_IMAGE.WHITE:
				Sprites = whiteBNumberSprites;
				break;
		}
		// showSign shows the sign image. isNegative picks Sprites[10] for a negative Number;
		// otherwise Sprites[11] marks a value clamped to maxNumber.
		bool showSign = false;
		bool isNegative = false;
		int index = 0;
		if (NumberObjects.Count >= Digits)
		{
			if (Visible)
			{
				// Example with Digits 3: a Number of 1234 is drawn as 999 with Sprites[11], and
				// -42 draws 4 and 2 with Sprites[10].
				int number = Math.Abs(Number); // 数値
				if (maxNumber > 0)
				{
					if (Number < 0)
					{
						isNegative = true;
						showSign = true;
					}
					if (maxNumber < number)
					{
						number = maxNumber;
						showSign = true;
					}
				}
				// Slot 0 holds the ones digit. Without ZeroPad the loop stops after the highest
				// nonzero digit, so 0 still shows one "0" and 42 uses two slots. With ZeroPad
				// every slot is filled, so 42 becomes 042.
				while (index < Digits)
				{
					int n = number % 10;
					Image img = NumberObjects[index].GetComponent<Image>();
					img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					img.sprite = Sprites[n];
					number = number / 10;
					index++;
					if ((number == 0 && ZeroPad == false)) break;
				}
			}
			// 表示していない部分を消去
			for (int i = index; i < NumberObjects.Count; i++)
			{
				// Unused slots stay in place but are made fully transparent. When Visible is
				// false, index is 0, so every slot is hidden.
				Image img = NumberObjects[i].GetComponent<Image>();
				img.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}

		// 自分の　RectTransform
		RectTransform rt = GetComponent<RectTransform>();
		Vector2 v = rt.sizeDelta;
		Vector2 pos = new Vector2(0, 0);

		// 座標 X の初期値計算
		switch (Alignment)
		{
			case NUMBER_ALIGNMENT.LEFT:
				// LEFT puts the highest digit's centre half a digit width (Size.x) inside this
				// object's left edge. It then shifts the row right by SignGap to leave room for
				// the sign.
				pos.x = Gap * (index - 1) + (Size.x - v.x) / 2;
				if (showSign) pos.x += SignGap;
				break;
			case NUMBER_ALIGNMENT.RIGHT:
				// RIGHT puts the ones digit half a digit width inside the right edge, and the sign
				// extends to the left of the row.
				pos.x = (v.x - Size.x) / 2;
				break;
			default:
			case NUMBER_ALIGNMENT.CENTER:
				// Example: 3 digits, Gap 40 and no sign place the digits at x 40, 0 and -40. With
				// a sign (SignGap 30) the row shifts right by 15, so the digits and sign together
				// stay centred.
				pos.x = (Gap * (index - 1) / 2);
				if (showSign)
				{
					pos.x += SignGap / 2.0f;
				}
				break;
		}
		for (int i = 0; i < index; i++)
		{
			// Each following slot is placed one Gap further left, so higher digits sit on the
			// left.
			NumberObjects[i].transform.localPosition = pos;
			pos.x -= Gap;
		}
		// The loop leaves pos one Gap past the highest digit. Stepping back one Gap and then left
		// by SignGap puts the sign SignGap from that digit, at -70 in the centre example.
		pos.x += Gap - SignGap;
		NumberImage.transform.localPosition = pos;
		if (showSign)
		{
			Image img = NumberImage.GetComponent<Image>();
			img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			if (isNegative)
			{
				img.sprite = Sprites[10];
			}
			else
			{
				img.sprite = Sprites[11];
			}
		}
		else
		{
			Image img = NumberImage.GetComponent<Image>();
			img.sprite = null;
			img.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}

	}

	//*************************************
	// ゲームオブジェクトの更新
	// 移植
	private void RefreshNumberObjects()
	{
		NumberObjects = new List<GameObject>();
		foreach (Transform chiled in this.transform)
		{
			// Every child except NumberImage counts as a digit slot, in hierarchy order.
			if (NumberImage == chiled.gameObject) continue;
			NumberObjects.Add(chiled.gameObject);
		}
	}
	//*************************************
	// オブジェクトの数を更新
	public void RefreshNumberDigits()
	{
		RefreshNumberObjects();
		if (Digits != _oldDigits)
		{
			_oldDigits = Digits;

			int objectCount = NumberObjects.Count;
			if (objectCount > this.Digits) // 数値の数が減った
			{
				// Surplus slots are destroyed immediately, starting from the end, and then removed
				// from the list.
				for (int i = NumberObjects.Count - 1; i >= this.Digits; i--)
				{
					GameObject obj = NumberObjects[i];
					DestroyImmediate(obj);
				}
				NumberObjects.RemoveRange(this.Digits, NumberObjects.Count - this.Digits);
			}
			else if (objectCount < this.Digits) // 数値の数が増えた
			{
				while (NumberObjects.Count < this.Digits)
				{
					Vector3 v3 = NumberImage.transform.localPosition;
					// New slots are clones of NumberImage. They are parented without keeping their
					// world position and placed at the template's local position until
					// RefreshNumber lays them out.
					GameObject obj = Instantiate(NumberImage);
					obj.transform.SetParent(this.transform, false);
					obj.transform.localPosition = v3;
					NumberObjects.Add(obj);
				}
			}
		}
		RefreshNumber();
	}
}
