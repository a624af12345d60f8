/*
 * Location generation that inherits all behaviour from LocationGenService unchanged.
 */
using Services.Rpg;
using Domain;
using Domain.Rpg;
using UnityEngine;
using Services;


public class UnityLocationGenService : LocationGenService
{

}
