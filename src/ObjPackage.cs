/*
 * Protobuf message carrying a T payload, TaskContent entries and a finishTask flag as required
 * fields 1 to 3.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class ObjPackage<T>
{
    [ProtoMember(1, IsRequired = true)]
    public T obj;

    [ProtoMember(2, IsRequired = true)]
    public List<TaskContent> taskContents;

    [ProtoMember(3, IsRequired = true)]
    public bool finishTask;
}
