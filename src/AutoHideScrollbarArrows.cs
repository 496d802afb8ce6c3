/*
 * Shows or hides two arrow objects to match the sibling Scrollbar. It refreshes when enabled and
 * on every value change, showing the down arrow above value 0 and the up arrow below 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class AutoHideScrollbarArrows : MonoBehaviour
{
	/// <summary>
	/// Go to fix the issue with closed scroll - disable triangles (deactivate game objects)
	/// </summary>
	public GameObject ArrowDown;
	public GameObject ArrowUp;
	private Scrollbar scrollbar;

	void Awake()
	{
		this.scrollbar = this.GetComponent<Scrollbar>();

		this.scrollbar
			.onValueChanged
			.AddListener(this.ValueChanged);
	}

	private void Refresh()
	{
		var value = this.scrollbar.value;
		var size = this.scrollbar.size;

		// A handle size of 0.99 or more means the content nearly fits, so both arrows are hidden
		// whatever the value.
		if (size < 0.99f)
		{
			this.ArrowDown.SetActive(value > 0);
			this.ArrowUp.SetActive(value < 1);
			return;
		}

		this.ArrowDown.SetActive(false);
		this.ArrowUp.SetActive(false);
	}

	void OnEnable()
	{
		this.Refresh();
	}

	private void ValueChanged(float arg0)
	{
		this.Refresh();
	}
}
