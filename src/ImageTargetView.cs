/*
 * A view that receives framework messages and does nothing with any of them.
 */
using UnityEngine;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Framework.Core;
 
using UnityEngine.Events;
public class ImageTargetView : Assets.SelfCreated.Scripts.Framework.Core.View
{





    public override void OnMessage(IMessage message)
    {
    }




 


}
