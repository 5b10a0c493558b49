/*
 * Displays an integer on up to four Image slots using digit sprites, where numbers holds the
 * sprites for 0 to 9 and digits[0] is the leading digit. Unused slots are hidden by a null sprite
 * and transparent color, and ShowDigit brings one back when needed.
 */
using UnityEngine.UI;
using UnityEngine;

public class CustomCounter : MonoBehaviour {
	int _num;
	public Sprite[] numbers;
	public Image[] digits;
	public int num {
		set {
			_num = value;
			
			// Zero shows a single 0 and hides the other three slots.
			if (value == 0) {
				Color c = new Color(1f,1f,1f,0f);
				
				digits[0].sprite = numbers[0];
				
				digits[1].sprite = null;
				digits[1].color = c;
				
				digits[2].sprite = null;
				digits[2].color = c;
				
				digits[3].sprite = null;
				digits[3].color = c;
			}
			else if (value < 10) {
				digits[0].sprite = numbers[value];
			}
			else if (value < 100) {
				// For 47, slot 0 gets numbers[4] and slot 1 gets numbers[7].
				digits[0].sprite = numbers[value/10];
				
				digits[1].sprite = numbers[value%10];
				ShowDigit(digits[1]);
			}
			else if (value < 1000) {
				digits[0].sprite = numbers[value/100];
				
				digits[1].sprite = numbers[(value%100)/10];
				ShowDigit(digits[1]);
				
				digits[2].sprite = numbers[(value%100)%10];
				ShowDigit(digits[2]);
			}
			else if (value < 10000) {
				// For 2305: 2305/1000 = 2, 305/100 = 3, 5/10 = 0, 5%10 = 5.
				digits[0].sprite = numbers[value/1000];
				
				digits[1].sprite = numbers[(value%1000)/100];
				ShowDigit(digits[1]);
				
				digits[2].sprite = numbers[((value%1000)%100)/10];
				ShowDigit(digits[2]);

				digits[3].sprite = numbers[((value%1000)%100)%10];
				ShowDigit(digits[3]);
			}
		}
		get { return _num; }
	}
	void ShowDigit(Image digit) {
		// Only a fully transparent slot is reset to white, so a visible slot keeps its color.
		if (digit.color.a == 0f) digit.color = Color.white;
	}
}
