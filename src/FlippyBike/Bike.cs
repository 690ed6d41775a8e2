/*
 * Plain data holder for one bike: its name, id, price, pick, flip speed, fuel, speed and ownership
 * state.
 */
using UnityEngine;

namespace FlippyBike
{
    public class Bike : MonoBehaviour
    {
        public string _name;
        public int _id;
        public int _price;
        public float _pick;
        public float _flipSpeed;
        public Fuel _fuel;
        public Speed _speed;
        public PlayerDataController.BikeState state;
    }
}
