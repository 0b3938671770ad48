/*
 * Snaps a ScrollRect to evenly spaced pages. OnDrag records the page nearest the drag start. Once
 * horizontal speed drops to 100 or less, Update picks a target page, tells the game controller
 * which song it is, and eases the normalized position there. SnapOnFocus eases to a given page the
 * same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour
{
	float[] points;
	[Tooltip("how many screens or pages are there within the content (steps)")]
	public int screens = 1;

	[Tooltip("Snap horizontally")]
	public bool snapInH = true;

	[Tooltip("Snap vertically")]
	public bool snapInV = true;

	[Tooltip("How quickly the GUI snaps to each panel")]
	public float snapSpeed;
	public float inertiaCutoffMagnitude;

	float stepSize;

    ScrollRect scroll;

    bool LerpH;
	float targetH;

	bool LerpV;
	float targetV;

	bool dragInit = true;
	int dragStartNearest;

	 DiscoGameController controller;

	bool isPosCalculated;

	void Start()
	{
		controller = SingletonMonoBehaviour<DiscoGameController>.Instance;

		scroll = gameObject.GetComponent<ScrollRect>();

        scroll.inertia = true;
		if(screens > 0)
		{
			points = new float[screens];
			// Pages span normalized 0 to 1, so four screens give points 0, 1/3, 2/3 and 1; a
			// single screen gives only 0.
			stepSize = screens > 1 ? 1.0f/(screens - 1) : 0f;

			for (int i =0;i < screens ;i++ )
			{
				points[i] = i*stepSize;
			}

		}
		else
		{
			points = new float[1];
			points[0] = 0;
		}
	}

	void Update()
    {

        // While horizontal speed exceeds 100, the scroll keeps its own inertia and no snapping
        // happens.
        if (Mathf.Abs(scroll.velocity.x) > 100)
        {
            return;
        }

		if(!isPosCalculated)
		{
            if (scroll.velocity.x != 0)
            {
                calculatePosition();
            }
		}

        scroll.StopMovement();

        if (LerpH)
        {
            scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, targetH, snapSpeed * Time.deltaTime);
            if (Mathf.Approximately(scroll.horizontalNormalizedPosition, targetH))
            {
                LerpH = false;
                // Finishing the horizontal snap clears isPosCalculated so the next motion can
                // choose a page again.
                isPosCalculated = false;
            }
        }
       

        if (LerpV) 
        {
            scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition,targetV,snapSpeed*Time.deltaTime);
            if (Mathf.Approximately(scroll.verticalNormalizedPosition,targetV))
            {
                LerpV = false;
            }
        }

	}
	void calculatePosition()
	{
		if(!isPosCalculated)
		{
			Debug.Log("CALCULATE POS");
			int nearest = FindNearest(scroll.horizontalNormalizedPosition,points);

			if(nearest == dragStartNearest)
			{
                // A fast fling that is still nearest its start page moves one page: negative x
                // velocity goes to the next page, x above 1 to the previous one. Clamp keeps the
                // index inside points.
                if (scroll.velocity.sqrMagnitude > (inertiaCutoffMagnitude*inertiaCutoffMagnitude))
                {
                    if (scroll.velocity.x < 0)
                    {
                        nearest = dragStartNearest + 1;
                    }
                    else if (scroll.velocity.x > 1)
                    {
                        nearest = dragStartNearest - 1;
                    }

                    nearest = Mathf.Clamp(nearest, 0, points.Length - 1); 
                }
			}

			// Snapping starts only when the position lies strictly between 0 and 1, so a scroll
			// resting at either end is left there.
			if(scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > 0f && scroll.horizontalNormalizedPosition < 1f)
			{
				controller.SongSelected(nearest);
				targetH = points[nearest];
				LerpH = true;
			}

			if(scroll.vertical && snapInV && scroll.verticalNormalizedPosition > 0f && scroll.verticalNormalizedPosition < 1f)
			{
				targetV = points[nearest];
				LerpV = true;
			}

			dragInit = true;
			isPosCalculated = true;

		}
		
	}

	public void OnDrag ()
	{

		isPosCalculated = false;

		// Only the first OnDrag after a snap records the start page; dragInit is set again when a
		// position is calculated.
		if(dragInit)
        {
			dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition,points);
			dragInit = false;
		}


		LerpH = false;
		LerpV = false;

    }
            
	int FindNearest(float f, float[] array)
	{
		float distance = Mathf.Infinity;
		int output = 0;
		for(int index = 0; index < array.Length; index++)
		{
			// Ties keep the earlier index, since only a strictly smaller distance replaces the
			// current best.
			if(Mathf.Abs(array[index] - f) < distance)
			{
				distance = Mathf.Abs(array[index] - f);
				output = index;
			}

		}
		return output;
	}

	public void SnapOnFocus(int index)
	{
		LerpH = true;
		targetH = points[index];
        controller.SongSelected(index);
	}

}
