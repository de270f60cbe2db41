/*
 * A synchronizer for template packages whose Synchronize always throws NotSupportedException, so
 * TemplateManager.Synchronize fails when this one is injected.
 */
using System.Collections.Generic;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations;

public class RemoteTemplateSynchronizer: ITemplateSynchronizer<ITemplatePackage>
{
    public RemoteTemplateSynchronizer()
    {

    }
    public void Synchronize(string destinationPath, List<ITemplatePackage> packages)
    {
        throw new System.NotSupportedException();
    }
}
