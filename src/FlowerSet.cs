using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Holds the flower, bow and paper layers; setting an index also shows that layer.
/// </summary>
public class FlowerSet : MonoBehaviour
{
	public ObjectSequence flowers;
	public ObjectSequence bow;
	public ObjectSequence paper;

	//Flower Index and Enable
	public int flowerIndex
	{
		set
		{
			flowers.setCurrentChildIndex(value);
			flowers.gameObject.SetActive(true);
		}
		get
		{
			return (int)flowers.CurrentChildIndex;
		}
	}

	//Bow Index and Enable
	public int bowIndex
	{
		set
		{
			bow.setCurrentChildIndex(value);
			bow.gameObject.SetActive(true);
		}
		get
		{
			return (int)bow.CurrentChildIndex;
		}
	}

	//Paper Index and Enable
	public int paperIndex
	{
		set
		{
			paper.setCurrentChildIndex(value);
			paper.gameObject.SetActive(true);
		}
		get
		{
			return (int)paper.CurrentChildIndex;
		}
	}


	//Set Flower
	public void setFlowerIndex(int value)
	{
		flowerIndex = value;
	}

	//Set Bow Index and Enable
	public void setBowIndex(int value)
	{
		bowIndex = value;
	}

	//Set Paper Index and Enable
	public void setPaperIndex(int value)
	{
		paperIndex = value;
	}
}
