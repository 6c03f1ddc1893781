using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// @brief A set 
public class Set<T> : IEnumerable<T> {

	/// <summary>
	/// Each key maps to itself, so getUnique and getEquivalent can return the stored instance that
	/// Equals the argument, not the argument. Null elements make the dictionary throw.
	/// </summary>
	private Dictionary<T, T> dic = new Dictionary<T, T>();

	public Set ()
	{

	}

	public Set (IEnumerable<T> list) => addRange(list);

	/// @brief return a unique equivalent element
	public T getUnique(T elem){
		// Unlike getEquivalent, this inserts an absent element. The first instance seen becomes
		// the canonical one for later equal elements.
		if(dic.ContainsKey(elem)){
			return dic[elem];
		}
		else {
			dic.Add(elem, elem);
			return elem;
		}
	}

	/// @brief adds a new element to the set
	public void add(T elem){
		if(contains(elem)){
			return;
		}
		dic.Add(elem, elem);
	}

	/// @brief adds a list of elements to the set
	public void addRange(IEnumerable<T> list){
		foreach(T elem in list){
			add(elem);
		}
	}

	/// @brief returns if an element is in the set
	public bool contains(T elem){
		return dic.ContainsKey(elem);
	}

	//remove element
	public void remove(T elem){
		// Removing an absent element does nothing.
		dic.Remove(elem);
	}

	//return the equivalent element in the dictionnary
	public T getEquivalent(T elem){
		if(dic.ContainsKey(elem)){
			return dic[elem];
		}
		else return elem;
	}

	//intersection of two sets
	public Set<T> intersection(Set<T> other){
		Set<T> set = new Set<T>();
		foreach(T elem in this){
			if(other.contains(elem)){
				set.add(elem);
			}
		}
		return set;
	}

	//number of element in the set
	public int count(){
		return dic.Count;
	}
	//returns a Dictionnary.KeyCollection enumerator
	public IEnumerator<T> GetEnumerator()
	{
		// Order follows the dictionary, not insertion. Adding or removing during enumeration makes
		// the enumerator throw.
		return dic.Keys.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	// returns a list of all elements in the set
	public List<T> toList(){
		List<T> list = new List<T>();
		foreach(T elem in dic.Keys){
			list.Add(elem);
		}
		return list;
	}

	//clears the set
	public void clear(){
		dic.Clear();
	}

	
}
