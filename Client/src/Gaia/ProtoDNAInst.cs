using UnityEngine;

namespace Gaia
{    
    //This is a data structure that holds a JSON deserialised prototype DNA instance.
    public struct ProtoDNAInst
    {
        //The prototype that created this instance.
        public ResourceProtoDNA dna;

        //Instance location.
        public Vector3 locationWU;
        public Vector3 locationTU;
        
        //The age of this instance.
        public int age;
    }
}
