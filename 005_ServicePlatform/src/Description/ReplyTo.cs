/*
 * An endpoint feature that adds a client behavior carrying the given reply information to each
 * endpoint it modifies. The reply information is required and is shared by every endpoint this
 * feature is applied to.
 */
using JetBrains.Annotations;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Channels;

namespace ServicePlatform.Description
{
    public class ReplyTo : IPlatformServiceEndpointFeature
    {
        public ReplyTo([NotNull] ReplyInformation replyInfo)
        {
            if (replyInfo == null)
            {
                throw new ArgumentNullException("replyInfo");
            }

            _replyInfo = replyInfo;
        }

        public void ModifyServiceEndpoint(ServiceEndpoint endpoint)
        {
            endpoint.Behaviors.Add(new ReplyToHeaderClientMessageInspectorBehavior(_replyInfo));
        }

        private readonly ReplyInformation _replyInfo;
    }
}
