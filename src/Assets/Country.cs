/*
 * Relations are Player only for the identical instance; every other country is Ennemy.
 */
using UnityEngine;

public class Country {

	private string name;

	public Country(string name) {
		this.name = name;
	}

	public Relation getRelation(Country other) {

		if(other == this) {
			return Relation.Player;
		}

		return Relation.Ennemy;
	}
}
