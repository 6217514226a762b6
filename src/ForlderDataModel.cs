/*
 * Plain data holder for a folder's name, resource name and update time.
 */
using UnityEngine;

public class ForlderDataModel  {

    public string ForlderName { get; set; }

    public string ResourceName { get; set; }

    public string UpdateTime { get; set; }
}
